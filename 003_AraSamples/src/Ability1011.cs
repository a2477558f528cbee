/*
 * Raises an arrow's stored harm in proportion to the share of hp that the arrow owner's health
 * slider has lost. The config order is hpRate first, then harmAddRate.
 */
using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// 升降箭矢
/// </summary>
public class Ability1011 : AbilityBase {
    /// <summary>
    /// 对方hp/n为x，增加%x
    /// </summary>
    public float harmAddRate;

    public float hpRate;

    float harmAdd;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        hpRate = Convert.ToSingle(arr[0]);
        harmAddRate = Convert.ToSingle(arr[1]);
    }
    /// <summary>
    /// 修改箭矢属性
    /// </summary>
    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is SkillArrow) {
            SkillArrow arrow = (SkillArrow)para.target;
            HpSlider hpSlider = arrow.owner.harmAble.slider;
            // Missing-hp fraction divided by hpRate, times harmAddRate. For example, max 100,
            // value 40, hpRate 0.1 and harmAddRate 0.05 give 0.6 / 0.1 * 0.05 = 0.3.
            harmAdd = ((hpSlider.maxValue - hpSlider.value) / hpSlider.maxValue) / hpRate * harmAddRate;

            float harm = HashtableTool.GetVal<float>(arrow.info, "harm");
            // In that example harm 10 becomes 13. Full hp gives harmAdd 0 and leaves harm
            // unchanged.
            harm *= (1 + harmAdd);//计算增加的伤害
            arrow.info["harm"]=harm;
        }
        else {
            Debug.LogError("目标不是箭矢");
        }

    }
}
