/*
 * Applies an effect each time a skill finishes being used, through Skill.OnAfterUse. The event
 * gives the using role, the charge and the level, and these are passed into every TAEventPara.
 * Target chooses the user's own servants with a matching tag, the user, the opposing team's
 * GetRole result, or all opposing roles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 任意非被动技能使用成功后 的 触发器（在真正使用完成后触发）
/// </summary>
public class Trigger1026 : TriggerBase {

    public string myTag;
    Skill skill;

    public Trigger1026()
        : base() {
    }

    public override void LoadConfig(System.Collections.Hashtable config) {
        base.LoadConfig(config);
        string[] parlist = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        // The first field is the tag searched for in each servant's tag string.
        myTag = System.Convert.ToString(parlist[0]);
    }

    public override void MyStart() {
        base.MyStart();
        skill = sa.GetComponentInParent<Skill>();
        if (skill != null) {
            skill.OnAfterUse += MyTrigger;
        }
        else {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null) {
                Debug.LogError("Trigger1010 只能挂载在技能上");
            }
        }
    }

    public override void MyStop() {
        base.MyStop();
        if (skill != null) {
            skill.OnAfterUse -= MyTrigger;
        }
    }

    void MyTrigger(RoleController role, float charge, int lv) {
        switch (target) {
            case 0://效果作用在自己
                Debug.LogError("Trigger1001 没有目标0");
                break;
            case 1://效果作用在服务物上
                // This checks the user's own team's servants; the match is a substring test, so
                // "fire" also matches "firewall".
                for (int i = 0; i < role.team.servants.Count; i++) {
                    SkillServant servant = role.team.servants[i];
                    string servantTag = HashtableTool.GetVal<string>(servant.info, "tag");
                    if (servantTag.IndexOf(myTag) >= 0) {
                        Trigger(new TAEventPara(servant, charge, lv, role));
                    }
                }
                break;
            case 2://效果作用在角色上
                // lv takes the place that other triggers fill with skillId.
                Trigger(new TAEventPara(role, charge, lv, role));
                break;
            case 3://效果作用在对面角色上
                Trigger(new TAEventPara(role.team.otherTeam.GetRole(), charge, lv, role));
                break;
            case 4://组
                TriggerGroup(TAEventPara.GetList(new System.Collections.Generic.List<MonoBehaviour>(role.team.otherTeam.GetAllRole().ToArray()), charge, lv, role));
                break;
            default:
                UnityEngine.Debug.LogError("未定义的target:" + target);
                break;
        }
    }

}
