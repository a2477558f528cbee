/*
 * Shared values of the fight's data.
 */

public static class DefineManager
{
    /// <summary>
    /// Values of SkillServant.type: a stage is 2 (SkillServant.MyStart)
    /// </summary>
    public enum SkillServantType
    {
        STAGE = 2
    }
}
