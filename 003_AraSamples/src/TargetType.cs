/*
 * Values of a trigger's "target" config (TriggerBase.LoadConfig): whom the triggered ability acts on.
 * 0 the skill's own object, 1 the skill's target, 2 the user, 3 the enemy hero, 4 all enemy heroes,
 * 5 all heroes of the user's team.
 */

public static class TargetType
{
    public const int 无 = 0;
    public const int 法术 = 1;
    public const int 自身 = 2;
    public const int 敌人英雄 = 3;
    public const int 敌人英雄们 = 4;
    public const int 自身队友们 = 5;
}
