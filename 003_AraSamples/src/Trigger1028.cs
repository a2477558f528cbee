/*
 * Fires effects when a created skill collides with an enemy role. MyStart attaches MyTrigger to
 * the parent SkillCreated's OnTrigger and MyStop detaches it. MyTrigger ignores owners that are
 * not roles or that share the skill's team, then chooses the recipient by target.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 常驻技能碰撞单位 的 触发器
/// </summary>
public class Trigger1028 : TriggerBase {

    public SkillCreated sc;

    public Trigger1028()
        : base() {
    }

    public override void MyStart() {
        base.MyStart();
        sc = sa.GetComponentInParent<SkillCreated>();
        if (sc != null) {
            sc.OnTrigger += MyTrigger;
        }
        else {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null) {
				// Both lines log only when neither a SkillCreated nor a SkillAffixManager is
				// found; the second adds the transform path and the config as JSON.
				Debug.LogError("只能挂载在单位上1:" + sa.GetComponentInParent<SkillCreated>());
				Debug.LogError("只能挂载在单位上:" + TrasformTool.GetPath(sa.transform)+HashtableTool.ToJson(sa.info));
				return;
            }
        }
    }

    public override void MyStop() {
        base.MyStop();
        if (sc != null) {
            sc.OnTrigger -= MyTrigger;
        }
    }

    void MyTrigger(MyCollider2D collider) {
        if (!(collider.owner is RoleController)) {
            return;
        }
        RoleController role = (RoleController)collider.owner;
        // The team comes from sc.GetTeam(), not from the owner's team.
        if (role.team == sc.GetTeam()) {
            return;
        }
        // The role is stored as a MonoBehaviour for TAEventPara.
        MonoBehaviour roleOwner = role;

        // Targets 0, 1, 2 and 4 are handled; 3 falls to the default and only logs.
        switch (target) {
            case 0://效果作用在自己
                Trigger(new TAEventPara(sc, sc.charge, sc.skillId, sc.owner));//效果作用在自身上
                break;
            case 1:
                Trigger(new TAEventPara(roleOwner, sc.charge, sc.skillId, sc.owner));
                break;
            case 2://效果作用在服务物主人上
                Trigger(new TAEventPara(sc.owner, sc.charge, sc.skillId, sc.owner));
                break;
            case 4://组
                TriggerGroup(TAEventPara.GetList(new System.Collections.Generic.List<MonoBehaviour>(sc.owner.team.otherTeam.GetAllRole().ToArray()), sc.charge, sc.skillId, sc.owner));
                break;
            default:
                UnityEngine.Debug.LogError("未定义的target:" + target);
                break;
        }
    }

}
