/*
 * A fight's two sides as the fight data's "team" holds them: the left team is 0, the right 1
 * (FightController writes item.left ? 0 : 1).
 */

public enum FightTeam
{
    left = 0,
    right = 1
}
