/*
 * Fires effects when this servant collides with something owned by a servant whose owner is on the
 * other team. MyStart attaches MyTrigger to the parent servant's OnTrigger and MyStop detaches it.
 * MyTrigger goes from the collider up to a HarmAble, keeps only hits whose owner is a
 * SkillServant, and then chooses the recipient from target.
 */
using UnityEngine;

/**
 * 中心节点碰撞 的 触发器
 */
public class Trigger1020 : TriggerBase {

    SkillServant servant;

    public Trigger1020()
        : base() {
    }

    public override void MyStart() {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null) {
            servant.OnTrigger += MyTrigger;
        }
        else {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null) {
                Debug.LogError("Trigger1007 只能挂载在召唤物上");
            }
        }
    }

    public override void MyStop() {
        base.MyStop();
        if (servant != null) {
            servant.OnTrigger -= MyTrigger;
        }
    }

    void MyTrigger(MyCollider2D collider) {
        // Colliders with no HarmAble among their parents are ignored.
        HarmAble harm = collider.GetComponentInParent<HarmAble>();
        if (harm == null) {
            return;
        }
        RoleController role = null;
        // Hits whose owner is not a servant, such as roles, return here, so below this point role
        // is the struck servant's owner.
        if (harm.owner is SkillServant) {
            SkillServant ss = (SkillServant)harm.owner;
            role = ss.owner;
        }
        else {
            return;
        }
        if (role != null && role.team == servant.owner.team) {
            return;
        }
        // Target 0 is this servant, 1 the struck servant, 2 this servant's owner, 3 the struck
        // servant's owner, and 4 every opposing role as one group.
        switch (target) {
            case 0:
                Trigger(new TAEventPara(servant, servant.charge, servant.skillId, servant.owner));
                break;
            case 1:
                Trigger(new TAEventPara(harm.owner, servant.charge, servant.skillId, servant.owner));
                break;
            case 2:
                Trigger(new TAEventPara(servant.owner, servant.charge, servant.skillId, servant.owner));
                break;
            case 3:
                Trigger(new TAEventPara(role, servant.charge, servant.skillId, servant.owner));
                break;
            case 4:
                TriggerGroup(TAEventPara.GetList(new System.Collections.Generic.List<MonoBehaviour>(servant.owner.team.otherTeam.GetAllRole().ToArray()), servant.charge, servant.skillId, servant.owner));
                break;
            default:
                UnityEngine.Debug.LogError("未定义的target:" + target);
                break;
        }

    }

}
