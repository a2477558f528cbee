/*
 * Fires whenever the SkillServant's owner role raises OnHarm. The harm source decides the
 * recipient for targets 1 and 2. MyStart subscribes only when both the servant and its owner
 * exist, and MyStop unsubscribes.
 */
using UnityEngine;
public class Trigger1032 : TriggerBase
{
    RoleController role;
    SkillServant servant;//召唤现在
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null && servant.owner != null)
        {
            role = servant.owner;
            role.OnHarm += MyTrigger;
        }
        else
        {
            SkillAffixManager skillAffixManager = sa.GetComponentInParent<SkillAffixManager>();
            if (skillAffixManager == null)
            {
                Debug.LogError("Trigger1006 只能挂载在召唤物上");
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

    /// <summary>
    /// The harm amount is not used. Only the source matters, and sources of other types send
    /// nothing for targets 1 and 2.
    /// </summary>
    void MyTrigger(float harm, MonoBehaviour resource)
    {
        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(role, servant.charge, servant.skillId, servant.owner));
                break;
            case 1:
                if (resource is SkillCreated)
                {
                    Trigger(new TAEventPara(resource, servant.charge, servant.skillId, servant.owner));
                }
                break;
            // Target 2 resolves the attacker. For a SkillCreated source, its owner is used, and
            // nothing is sent if that owner is null. A RoleController source is sent as it is.
            case 2:
                if (resource is SkillCreated)
                {
                    SkillCreated sc = (SkillCreated)resource;
                    if (sc.owner != null)
                    {
                        Trigger(new TAEventPara(sc.owner, servant.charge, servant.skillId, servant.owner));
                    }
                }else if (resource is RoleController)
                {
                    Trigger(new TAEventPara(resource, servant.charge, servant.skillId, servant.owner));
                }
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
