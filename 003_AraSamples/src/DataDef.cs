/// <summary>
/// Declares the up/down sync direction and generic callback delegates.
/// </summary>
public enum VsyncType
{
    up, down
}



public delegate R CzfFun<R>();
public delegate R CzfFun<T, R>(T target);
/// <summary>
/// msg is optional, so callers may pass only target.
/// </summary>
public delegate R CzfFun<T1, T2, R>(T1 target, T2 msg = default(T2));
public delegate void CzfEvent();
public delegate void CzfEvent<T>(T target);
public delegate void CzfEvent<T1, T2>(T1 target, T2 msg = default(T2));
public delegate void CzfEvent<T1, T2, T3>(T1 target, T2 msg, T3 arg3);
public delegate void CzfEvent<T1, T2, T3, T4>(T1 target, T2 msg, T3 arg3, T4 arg4);
