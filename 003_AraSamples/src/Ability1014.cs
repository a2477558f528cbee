/*
 * Freezes role or SkillCreated targets by adding a true entry to their status frozen collection,
 * and records each one. MyStop removes one entry per record, skipping objects that are gone. It
 * then clears both lists, so a second stop does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 冻结单位/创建物
/// </summary>
public class Ability1014 : AbilityBase {
    RoleController role;
    SkillCreated created;
    List<RoleController> roles = new List<RoleController>();
    List<SkillCreated> createds = new List<SkillCreated>();


    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is RoleController) {
            role = (RoleController)para.target;

            // One entry is added per Execute and one removed per record, so a target frozen twice
            // here is released twice on stop.
            role.status.frozen.Add(true);
            roles.Add(role);
        }
        else if (para.target is SkillCreated) {
            created = (SkillCreated)para.target;

            created.status.frozen.Add(true);
            createds.Add(created);
        }
        else {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }
    /// <summary>
    /// 解除约束
    /// </summary>
    bool Trigger(bool bln) {
        return false;
    }

    public override void MyStop() {
        base.MyStop();
        foreach (RoleController r in roles) {
            // Unity's overloaded null check also reports destroyed objects as null, so those are
            // skipped.
            if (r != null) {
                r.status.frozen.Remove(true);
            }
        }
        roles.Clear();
        foreach (SkillCreated c in createds) {
            if (c != null) {
                c.status.frozen.Remove(true);
            }
        }
        createds.Clear();
    }
}
