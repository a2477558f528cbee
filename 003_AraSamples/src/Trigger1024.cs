/*
 * Fires when a servant collides with a created skill from the other team that carries a configured
 * tag. LoadConfig reads the tag. MyStart attaches MyTrigger to the servant's OnTrigger and MyStop
 * detaches it. MyTrigger filters by team and tag, then chooses the recipient by target.
 */
using UnityEngine;

/// <summary>
/// 召唤物碰撞 的 触发器
/// </summary>
public class Trigger1024 : TriggerBase {

    public string tag;
    SkillServant sc;

    public Trigger1024()
        : base() {
    }

    public override void LoadConfig(System.Collections.Hashtable config) {
        base.LoadConfig(config);
        string[] parlist = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        // The whole first field is one tag, compared exactly with each entry of the other skill's
        // tag list.
        tag = System.Convert.ToString(parlist[0]);
    }

    public override void MyStart() {
        base.MyStart();
        sc = sa.GetComponentInParent<SkillServant>();
        if (sc != null) {
            sc.OnTrigger += MyTrigger;
        }
        else {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null) {
                Debug.LogError("Trigger1010 只能挂载在单位上" + TrasformTool.GetPath(sa.transform));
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
        // Colliders with no SkillCreated among their parents are ignored.
        SkillCreated ss = collider.GetComponentInParent<SkillCreated>();
        if (ss == null) {
            return;
        }
        // Created skills from this servant owner's own team are ignored.
        if (ss.owner.team == sc.owner.team) {
            return;
        }

        string ssTag = HashtableTool.GetVal<string>(ss.info, "tag");
        // One entry must match exactly: "fire,ice" matches "ice" but not "ic", and because entries
        // are not trimmed, "fire, ice" does not match "ice".
        if (System.Array.IndexOf(ssTag.Split(','), tag) == -1) {
            return;
        }

        // Target 0 is this servant, 1 the touched skill, 2 this servant's owner, 3 the opposing
        // team's GetRole result, and 4 every opposing role.
        switch (target) {
            case 0:
                Trigger(new TAEventPara(sc, sc.charge, sc.skillId, sc.owner));//效果作用在自身上
                break;
            case 1:
                Trigger(new TAEventPara(ss, sc.charge, sc.skillId, sc.owner));//效果作用在触发召唤物上
                break;
            case 2://效果作用在服务物主人上
                Trigger(new TAEventPara(sc.owner, sc.charge, sc.skillId, sc.owner));
                break;
            case 3://效果作用在敌方角色上
                Trigger(new TAEventPara(sc.owner.team.otherTeam.GetRole(), sc.charge, sc.skillId, sc.owner));
                break;
            case 4://集体
                TriggerGroup(TAEventPara.GetList(new System.Collections.Generic.List<MonoBehaviour>(sc.owner.team.otherTeam.GetAllRole().ToArray()), sc.charge, sc.skillId, sc.owner));
                break;
            default:
                UnityEngine.Debug.LogError("未定义的target:" + target);
                break;
        }
    }

}
