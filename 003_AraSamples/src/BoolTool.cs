/// <summary>
/// Returns true exactly when the two flags are equal.
/// </summary>
public static class BoolTool
{
    public static bool XOR(this bool bln1, bool bln2)
    {
        if (bln1 == bln2)
        {
            return true;
        }

        return false;
    }
}
