/*
 * Attaches a configured affix to a SkillCreated target by asking SkillAffixManager for it with the
 * target's affix collection. CheckTarget splits the event target into a created object or a role.
 * Only the created-object case is acted on; anything else logs an error.
 */
using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// 把特效挂载到子弹上
/// </summary>
public class Ability1008 : AbilityBase {
    /// <summary>
    /// 子弹特效
    /// </summary>
    public string affixid;
    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        affixid = Convert.ToString(arr[0]);
    }

    /// <summary>
    /// 挂载箭矢属性
    /// </summary>
    public override void Execute(TAEventPara para) {
        base.Execute(para);
        RoleController roleCtrl;
        SkillCreated createdArrow;
        CheckTarget(para.target, out createdArrow, out roleCtrl);

        if (createdArrow != null) {
            SkillAffix affix = SkillAffixManager.current.GetAffix(affixid, para.charge, para.fromRole, para.skillId, createdArrow.affixs);
            // The affix is started right away only when the target has already started.
            if (createdArrow.started) {
                affix.MyStart();
            }
        }
        else {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }
}
