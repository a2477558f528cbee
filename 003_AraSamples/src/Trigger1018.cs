/*
 * Fires each time the owner of the summon above sa takes harm, through that owner's OnHarm event.
 * MyStart caches the owner and subscribes, and MyStop unsubscribes from the same cached role. Each
 * call passes the harm amount and its source. target chooses the summon, the source, the owner, an
 * enemy derived from the source, or all enemy roles.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 受伤害触发（仅本方受伤时触发）
/// </summary>
public class Trigger1018 : TriggerBase
{
    SkillServant servant;
    RoleController role;
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null)
        {
            role = servant.owner;
            role.OnHarm += MyTrigger;
        }
        else
        {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null)
            {
                Debug.LogError("只能挂载在召唤物上");
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (role != null)
        {
            role.OnHarm -= MyTrigger;
        }
    }


    void MyTrigger(float harm,MonoBehaviour resource)
    {

        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(servant, servant.charge, servant.skillId, servant.owner));
                break;
            case 1:
                // resource is passed on as given, so it may be a role, a SkillCreated or any other
                // MonoBehaviour source.
                Trigger(new TAEventPara(resource, servant.charge, servant.skillId, servant.owner));
                break;
            case 2:
                Trigger(new TAEventPara(servant.owner, servant.charge, servant.skillId, servant.owner));
                break;
            case 3://敌方
                // A SkillCreated source maps to the role that owns it, and a role source is used
                // directly. Any other source falls back to the enemy team's GetRole.
                if (resource is SkillCreated)
                {
                    SkillCreated sc = (SkillCreated)resource;
                    Trigger(new TAEventPara(sc.owner, servant.charge, servant.skillId, servant.owner));
                }
                else if(resource is RoleController)
                {
                    Trigger(new TAEventPara(resource, servant.charge, servant.skillId, servant.owner));
                }
                else
                {
                    Trigger(new TAEventPara(servant.owner.team.otherTeam.GetRole(), servant.charge, servant.skillId, servant.owner));
                }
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
