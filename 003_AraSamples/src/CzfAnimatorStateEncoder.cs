/*
 * How a role's transform and status travel in the frame data (RoleTransform.netCodeType): 1 is
 * driven here and sent, 2 replays what arrives. A role starts as 2; FightController sets 1 for the
 * roles this client drives.
 */

public static class CzfAnimatorStateEncoder
{
    public enum CodeType
    {
        role = 2
    }
}
