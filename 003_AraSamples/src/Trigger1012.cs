/*
 * Fires when the summon above sa collides with anything that has a SkillArrow among its parents.
 * MyStart subscribes MyTrigger to the summon's OnTrigger and MyStop removes it. Every event
 * carries the summon's charge, skillId and owner. target picks the summon, the arrow, the owner,
 * one enemy role or all enemy roles.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 召唤物碰到箭
/// </summary>
public class Trigger1012 : TriggerBase
{
    SkillServant servant;
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null)
        {
            servant.OnTrigger += MyTrigger;
        }
        else
        {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null)
            {
                Debug.LogError("Trigger1004 只能挂载在召唤物上");
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            servant.OnTrigger -= MyTrigger;
        }
    }

    void MyTrigger(MyCollider2D collider)
    {
        // No team check is made, so an arrow from either side triggers.
        SkillArrow arrow = collider.GetComponentInParent<SkillArrow>();
        if (arrow == null)
        {
            return;
        }
        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(servant, servant.charge, servant.skillId, servant.owner));
                break;
            case 1://触发器范围内第一个玩家或者道具
                // Target 1 hands over the touched arrow itself.
                Trigger(new TAEventPara(arrow, servant.charge, servant.skillId, servant.owner));
                break;
            case 2://自己
                Trigger(new TAEventPara(servant.owner, servant.charge, servant.skillId, servant.owner));
                break;
            case 3:
                Trigger(new TAEventPara(servant.owner.team.otherTeam.GetRole(), servant.charge, servant.skillId, servant.owner));
                break;
            case 4://敌方全体
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(servant.owner.team.otherTeam.GetAllRole().ToArray()), servant.charge, servant.skillId, servant.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
