/*
 * Heals a target by the configured amount by calling Harm with the negated value. The HarmAble
 * comes from a RoleController above the target when there is one, and otherwise from the target's
 * children.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 治疗目标
/// </summary>
public class Ability1020 : AbilityBase {
    /// <summary>
    /// 治疗血量
    /// </summary>
    float hpAdd;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        hpAdd = Convert.ToSingle(arr[0]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        HarmAble harmAble;

        RoleController role = para.target.GetComponentInParent<RoleController>();

        if(role!=null) {
            harmAble = role.harmAble;
        }
        else {
            // role is null in this branch, so the heal is issued with a null source.
            harmAble = para.target.GetComponentInChildren<HarmAble>();
        }
 
        if (harmAble == null) {
            Debug.Log("错误的目标");
            return;
        }

        //治疗
        harmAble.Harm(-hpAdd, role);
    }
}
