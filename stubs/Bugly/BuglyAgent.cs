// Stand-in for the Bugly crash-reporting agent (BuglyAgent): it keeps the app id, the user id and
// whether exception handling was asked for, and reports nothing anywhere.
public static class BuglyAgent
{
    public static string AppId { get; private set; }
    public static string UserId { get; private set; }
    public static bool ExceptionHandlerEnabled { get; private set; }

    public static void InitWithAppId(string appId)
    {
        AppId = appId;
    }

    public static void EnableExceptionHandler()
    {
        ExceptionHandlerEnabled = true;
    }

    public static void SetUserId(string userId)
    {
        UserId = userId;
    }
}
