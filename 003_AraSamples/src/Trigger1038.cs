/*
 * Fires on every OnTrigger contact between the SkillServant and a collider under an enemy
 * RoleController that is not frozen. There is no cooldown or one-shot limit. MyStart subscribes
 * once by removing then adding the handler, and MyStop unsubscribes. LoadConfig only defers to the
 * base.
 */
using PrideNor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Trigger1038 : TriggerBase
{
    SkillServant servant;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
    }
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null)
        {
            servant.OnTrigger -= MyTrigger;
            servant.OnTrigger += MyTrigger;
        }
        else
        {
            SkillAffixManager skillAffixManager = sa.GetComponentInParent<SkillAffixManager>();
            if (skillAffixManager == null)
            {
                Debug.LogError("Trigger1014 只能挂载在召唤物上");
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
        // Searches the collider's GameObject and its ancestors, so hits on a role's child
        // colliders still resolve to that role.
        RoleController rc = collider.GetComponentInParent<RoleController>();
        if (rc == null)
        {
            return;
        }
        // Contacts with the owner's own team are ignored.
        if (rc.team == servant.owner.team)
        {
            return;
        }
        // Frozen roles are skipped, so contact with them fires nothing.
        if (rc.status.IsFrozen())
        {
            return;
        }
        // Target 0 sends the servant, 1 the role that was hit, and 2 the owner. Target 3 sends the
        // single role GetRole returns for the opposing team, and 4 sends one group event covering
        // every role of that team.
        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(servant, servant.charge, servant.skillId, servant.owner));
                break;
            case 1:
                Trigger(new TAEventPara(rc, servant.charge, servant.skillId, servant.owner));
                break;
            case 2:
                Trigger(new TAEventPara(servant.owner, servant.charge, servant.skillId, servant.owner));
                break;
            case 3:
                Trigger(new TAEventPara(servant.owner.team.otherTeam.GetRole(), servant.charge, servant.skillId, servant.owner));
                break;
            case 4:
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(servant.owner.team.otherTeam.GetAllRole().ToArray()), servant.charge, servant.skillId, servant.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
