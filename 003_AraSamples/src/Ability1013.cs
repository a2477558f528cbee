/*
 * Adds a configured harm-rate bonus to each role it is executed on and records those roles, so the
 * bonus can be withdrawn and reapplied. The enable flag makes pause and restart idempotent:
 * MyPause removes the bonus from every recorded role once, and MyRestart adds it back once. MyStop
 * is a pause with no restart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 提升目标角色的伤害倍率
/// </summary>
public class Ability1013 : AbilityBase {
    /// <summary>
    /// 伤害提升
    /// </summary>
    public float harmRate;

    bool enable = true;

    List<RoleController> roles = new List<RoleController>();

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        harmRate = Convert.ToSingle(arr[0]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        RoleController role = para.target.GetComponentInParent<RoleController>();
        if (role != null) {
            if (enable) {
                // A role hit while paused is still recorded, so a later restart gives it the
                // bonus.
                role.status.harmRate.Add(harmRate);
            }
            // A role executed twice is listed twice and receives the bonus twice; pause and
            // restart treat both entries alike.
            roles.Add(role);
        }
        else {
            Debug.LogError("目标错误:" + para.target.gameObject.name);
        }
    }

    public override void MyPause() {
        if (enable == false) {
            return;
        }
        enable = false;
        if (roles != null) {
            for (int i = 0; i < roles.Count; i++) {
                RoleController role = roles[i];
                role.status.harmRate.Remove(harmRate);
            }
        }
    }

    public override void MyRestart() {
        if (enable == true) {
            return;
        }
        enable = true;
        base.MyRestart();
        if (roles != null) {
            for (int i = 0; i < roles.Count; i++) {
                RoleController role = roles[i];
                role.status.harmRate.Add(harmRate);
            }
        }
    }

    public override void MyStop() {
        base.MyStop();
        // The roles list is kept after stopping, so a later MyRestart would reapply the bonus to
        // every recorded role.
        MyPause();
    }
}
