/*
 * Moves a created object to the opposing side: a SkillCreated target is reparented under its
 * owner's enemy team plat, and any other target throws.
 */
using UnityEngine;

/// <summary>
/// 召唤物出生时在敌方添加父类
/// </summary>
public class Ability1106 : AbilityBase
{
    SkillCreated skillCreated;

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);


        if (para.target is SkillCreated)
        {
            skillCreated = (SkillCreated)para.target;
            skillCreated.gameObject.transform.SetParent(skillCreated.owner.team.otherTeam.plat);
        }
        else
        {
            throw new System.Exception("XG_1106 只能以召唤物为目标 ");
        }
    }

    /// <summary>
    /// 数据停止
    /// </summary>
    public override void MyStop()
    {
        base.MyStop();
    }
}
