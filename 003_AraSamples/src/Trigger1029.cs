/*
 * Fires when the owner of a servant starts a created skill whose tags include any configured tag.
 * MyStart finds the servant and attaches MyTrigger to its owner's OnSCStart, and MyStop detaches
 * it. Charge and skillId come from the servant, not from the created skill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 常驻技能生成时 的 触发器
/// </summary>
public class Trigger1029 : TriggerBase {

    public List<string> checkTags;
    RoleController role;
    SkillServant servant;

    public Trigger1029()
        : base() {
    }

    public override void LoadConfig(System.Collections.Hashtable config) {
        base.LoadConfig(config);
        string[] parlist = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        string tag = System.Convert.ToString(parlist[0]);
        // A comma list, for example "fire, ice"; the entries are trimmed later in MyTrigger.
        checkTags = new List<string>(tag.Split(','));
    }

    public override void MyStart() {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        // With no servant, role stays null and nothing is attached.
        role = servant != null ? servant.owner : null;
        if (role != null) {
            // Removing before adding keeps one subscription if MyStart runs again.
            role.OnSCStart -= MyTrigger;
            role.OnSCStart += MyTrigger;
        }
        else {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null) {
                Debug.LogError("只能挂载在英雄上" + TrasformTool.GetPath(sa.transform) + HashtableTool.ToJson(sa.info));
            }
        }
    }

    public override void MyStop() {
        base.MyStop();
        if (role != null) {
            role.OnSCStart -= MyTrigger;
        }
    }

    void MyTrigger(SkillCreated sc) {
        bool flag = false;
        string scTag = HashtableTool.GetVal<string>(sc.info, "tag");
        // Configured tags are trimmed, but the skill's own entries are not: with checkTags
        // ["fire", " ice"] and scTag "ice,wind", " ice" becomes "ice" and matches. Empty entries
        // are skipped.
        for (int i = 0; i < checkTags.Count; i++) {
            string tag = checkTags[i].Trim();
            if (tag != string.Empty && System.Array.IndexOf(scTag.Split(','), tag) >= 0) {
                flag = true;
                break;
            }
        }

        if (!flag) {
            return;
        }
        // Targets 0 and 2 both mean the owner, 1 the new skill, 3 the opposing team's GetRole
        // result, 4 all opposing roles, and 5 all roles on the owner's own team.
        switch (target) {
            case 0://效果作用在自己
                Trigger(new TAEventPara(role, servant.charge, servant.skillId, role));
                break;
            case 1://效果作用在常驻技能上
                Trigger(new TAEventPara(sc, servant.charge, servant.skillId, role));
                break;
            case 2://效果作用在服务物主人上
                Trigger(new TAEventPara(role, servant.charge, servant.skillId, role));
                break;
            case 3://效果作用在敌方角色上
                Trigger(new TAEventPara(role.team.otherTeam.GetRole(), servant.charge, servant.skillId, role));
                break;
            case 4://组
                TriggerGroup(TAEventPara.GetList(new System.Collections.Generic.List<MonoBehaviour>(role.team.otherTeam.GetAllRole().ToArray()), servant.charge, servant.skillId, role));
                break;
            case 5://组
                TriggerGroup(TAEventPara.GetList(new System.Collections.Generic.List<MonoBehaviour>(role.team.GetAllRole().ToArray()), servant.charge, servant.skillId, role));
                break;

            default:
                UnityEngine.Debug.LogError("未定义的target:" + target);
                break;
        }
    }

}
