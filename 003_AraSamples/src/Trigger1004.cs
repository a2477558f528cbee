/*
 * Fires when the parent SkillServant's OnTrigger reports a collider belonging to an arrow of the
 * servant's own team. It then builds event data from the target type, using the servant's charge,
 * skillId and owner.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///召唤物碰撞到箭矢
/// </summary>
public class Trigger1004 : TriggerBase
{


    SkillServant servant;

    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        // Outside a SkillServant nothing is subscribed; the error is logged only when the trigger
        // is not under SkillAffixManager.
        if (servant != null)
        {
            servant.OnTrigger += MyTrigger;
        }
        else
        {
            var mana = sa.GetComponentInParent<SkillAffixManager>();
            if (mana == null)
            {
                Debug.LogError("Trigger1004 只能挂载在召唤物上");
                return;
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
        // The arrow is searched for in the collider's parents. Enemy arrows, ownerless arrows and
        // an ownerless servant are all ignored.
        SkillArrow arrow = collider.GetComponentInParent<SkillArrow>();
        if (arrow == null || arrow.owner == null || servant.owner == null || arrow.owner.team != servant.owner.team)
        {
            return;
        }
        switch (target)
        {
            case TargetType.无:
                // With no target type the servant itself is the event target, while 法术 uses the
                // arrow.
                Trigger(new TAEventPara(servant, servant.charge, servant.skillId, servant.owner));
                break;
            case TargetType.法术:
                Trigger(new TAEventPara(arrow, servant.charge, servant.skillId, servant.owner));
                break;
            case TargetType.自身:
                Trigger(new TAEventPara(servant.owner, servant.charge, servant.skillId, servant.owner));
                break;
            case TargetType.敌人英雄:
                Trigger(new TAEventPara(servant.owner.team.otherTeam.GetRole(), servant.charge, servant.skillId, servant.owner));
                break;
            case TargetType.敌人英雄们:
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(servant.owner.team.otherTeam.GetAllRole().ToArray()), servant.charge, servant.skillId, servant.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
