/*
 * Transfers a fraction of a target role's current hp to the owner of the enclosing SkillCreated.
 * Targets that are not roles only log an error.
 */
using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// 吸血
/// </summary>
public class Ability1016 : AbilityBase {
    /// <summary>
    /// 当前血量
    /// </summary>
    public float rate;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        rate = Convert.ToSingle(arr[0]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);

        SkillCreated sc = sa.GetComponentInParent<SkillCreated>();

        if (sc == null) {
            Debug.LogError("只能挂载在单位上");
            return;
        }

        if (para.target is RoleController) {//目标必须是role
            RoleController role = (RoleController)para.target;
            // The amount is rounded up from the current slider value; for example, 55 hp at rate
            // 0.2 gives 11.
            float hp = Mathf.Ceil(role.harmAble.slider.value * rate);
            // DiffHp is called with the same amount and opposite signs on target and owner, so the
            // two changes mirror each other.
            role.harmAble.DiffHp(hp, sc.owner);
            sc.owner.harmAble.DiffHp(-hp, sc.owner);
        }
        else {
            Debug.LogError("目标不是箭矢");
        }
    }
}
