/*
 * Lowers the harm stored in a SkillArrow's info table by a fixed configured amount, clamped so the
 * result never drops below 1. Targets that are not a SkillArrow only log an error.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 升降箭矢
/// </summary>
public class Ability1005 : AbilityBase {
    /// <summary>
    /// 伤害降低量
    /// </summary>
    public float harmDiff;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        harmDiff = Convert.ToSingle(arr[0]);
    }
    /// <summary>
    /// 修改箭矢属性
    /// </summary>
    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is SkillArrow) {
            SkillArrow arrow = (SkillArrow)para.target;

            float harm = HashtableTool.GetVal<float>(arrow.info, "harm");
            harm -= harmDiff;
            // For example, harm 3 and harmDiff 5 give -2, which is raised to 1.
            if (harm < 1) {
                harm = 1;
            }
            // Writing the value back into info makes later reads of harm on this arrow see the
            // reduced value.
            arrow.info["harm"]=harm;
        }
        else {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }
}
