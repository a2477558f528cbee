/*
 * String helpers called as extensions or statically: null-or-empty test, Format, and trimming a
 * trailing separator.
 */

public static class StringTool
{
    public static bool IsNullOrEmpty(this string str)
    {
        return string.IsNullOrEmpty(str);
    }

    public static string CzfFormat(this string format, params object[] args)
    {
        return string.Format(format, args);
    }

    // Strips every trailing end: "1,2,".CzfTrimEnd(",") gives "1,2".
    public static string CzfTrimEnd(this string str, string end)
    {
        while (end.Length > 0 && str.EndsWith(end, System.StringComparison.Ordinal))
        {
            str = str.Substring(0, str.Length - end.Length);
        }
        return str;
    }
}
