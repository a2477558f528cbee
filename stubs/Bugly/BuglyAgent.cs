// Stand-in for the Bugly crash-reporting agent (BuglyAgent): the calls the game makes, which keep
// nothing and report nothing anywhere.
public static class BuglyAgent
{
    public static void InitWithAppId(string appId)
    {
    }

    public static void EnableExceptionHandler()
    {
    }

    public static void SetUserId(string userId)
    {
    }
}
