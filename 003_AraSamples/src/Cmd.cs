/*
 * Keys of the servant changes in the frame data, written by SkillServantManager and read back by
 * FightController.ExecMsg under its K_Servant_* keys.
 */

public static class Cmd
{
    public const byte servantCreate = FightController.K_Servant_Create;
    public const byte servantDie = FightController.K_Servant_Die;
    public const byte servantDiff = FightController.K_Servant_DiffId;
    public const byte servantDiffFloat = FightController.K_Servant_DiffCount;
}
