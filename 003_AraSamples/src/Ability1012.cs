/*
 * Deals the harm stored in the enclosing SkillCreated's info to a HarmAble target, scaled by the
 * owner's harm rate. Non-HarmAble targets are ignored silently.
 */
using UnityEngine;
/// <summary>
/// 按当前箭矢的伤害值触发目标上的掉血
/// </summary>
public class Ability1012 : AbilityBase {
    public override void Execute(TAEventPara para) {
        base.Execute(para);
        //只能目标是血单位
        if (para.target is HarmAble) {
            HarmAble diff = (HarmAble)para.target;
            SkillCreated skill = sa.GetComponentInParent<SkillCreated>();

            if (skill == null) {
                Debug.LogError("挂载在未知物体上的效果");
                return;
            }

            // Without an owner the stored harm is used unscaled, so harm 10 stays 10; with an
            // owner rate of 1.5 it becomes 15.
            float rate = 1;
            if (skill.owner != null) {
                rate = skill.owner.status.GetHarmRate();
            }
            float harm = HashtableTool.GetVal<float>(skill.info, "harm") * rate;
            diff.Harm(harm, skill);
        }
    }
}
