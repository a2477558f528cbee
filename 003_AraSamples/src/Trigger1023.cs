/*
 * Fires effects when the parent SkillArrow raises OnHitDiff. MyStart attaches the handler and
 * MyStop detaches it. MyTrigger chooses the recipient by target, using the arrow that the event
 * passes in.
 */
using UnityEngine;

/**
 * 箭矢碰撞 的 触发器
 */
public class Trigger1023 : TriggerBase {

    SkillArrow sc;

    public Trigger1023()
        : base() {
    }

    public override void MyStart() {
        base.MyStart();
        sc = sa.GetComponentInParent<SkillArrow>();
        if (sc != null) {
            sc.OnHitDiff += MyTrigger;
        }
        else {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null) {
                Debug.LogError("只能挂载在箭矢上");
            }
        }
    }

    public override void MyStop() {
        base.MyStop();
        if (sc != null) {
            sc.OnHitDiff -= MyTrigger;
        }
    }

    /// <summary>
    /// Target 0 is the arrow, 2 its owner, 3 the opposing team's GetRole result, and 4 every
    /// opposing role as a group; 1 only logs.
    /// </summary>
    void MyTrigger(SkillArrow t) {
        switch (target) {
            case 0://效果作用在自己
                Trigger(new TAEventPara(t, t.charge, t.skillId, t.owner));
                break;
            case 1:
                Debug.LogError("Trigger1003 没有目标1");
                break;
            case 2:
                Trigger(new TAEventPara(t.owner, t.charge, t.skillId, t.owner));
                break;
            case 3:
                Trigger(new TAEventPara(t.owner.team.otherTeam.GetRole(), t.charge, t.skillId, t.owner));
                break;
            case 4:
                // GetAllRole's result is copied into a new List<MonoBehaviour> for
                // TAEventPara.GetList.
                TriggerGroup(TAEventPara.GetList(new System.Collections.Generic.List<MonoBehaviour>(t.owner.team.otherTeam.GetAllRole().ToArray()), t.charge, t.skillId, t.owner));
                break;
            default:
                UnityEngine.Debug.LogError("未定义的target:" + target);
                break;
        }

    }

}
