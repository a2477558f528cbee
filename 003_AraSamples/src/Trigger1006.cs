/*
 * Fires whenever the parent SkillServant raises OnHarm and builds event data from the target type,
 * using the servant's charge, skillId and owner. The harm source decides the target for 法术 and,
 * when it can, for 敌人英雄.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 召唤物与箭矢发生碰撞检测时
/// </summary>
public class Trigger1006 : TriggerBase
{


    SkillServant servant;

    public override void MyStart()
    {
        base.MyStart();
        // Outside a SkillServant nothing is subscribed; the error is logged only when the trigger
        // is not under SkillAffixManager.
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null)
        {
            servant.OnHarm += MyTrigger;
        }
        else
        {
            var mana = sa.GetComponentInParent<SkillAffixManager>();
            if (mana == null)
            {
                Debug.LogError("Trigger1006 只能挂载在召唤物上");
                return;
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            servant.OnHarm -= MyTrigger;
        }
    }

    void MyTrigger(float harm, MonoBehaviour resource)
    {
        switch (target)
        {
            case TargetType.无:
                // With no target type the servant itself is sent.
                Trigger(new TAEventPara(servant, servant.charge, servant.skillId, servant.owner));
                break;
            case TargetType.法术:
                // 法术 sends the harm source as given, which may be any MonoBehaviour.
                Trigger(new TAEventPara(resource, servant.charge, servant.skillId, servant.owner));
                break;
            case TargetType.自身:
                Trigger(new TAEventPara(servant.owner, servant.charge, servant.skillId, servant.owner));
                break;
            case TargetType.敌人英雄:
                // The enemy hero is taken from the source: a SkillCreated's owner, or a
                // RoleController itself. Otherwise it falls back to the opposing team's GetRole.
                if (resource is SkillCreated)
                {
                    SkillCreated skill = (SkillCreated)resource;
                    Trigger(new TAEventPara(skill.owner, servant.charge, servant.skillId, servant.owner));
                }
                else if (resource is RoleController)
                {
                    Trigger(new TAEventPara(resource, servant.charge, servant.skillId, servant.owner));
                }
                else
                {
                    Trigger(new TAEventPara(servant.owner.team.otherTeam.GetRole(), servant.charge, servant.skillId, servant.owner));
                }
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
