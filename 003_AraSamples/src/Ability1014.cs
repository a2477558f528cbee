using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 冻结单位/创建物
/// </summary>
public class Ability1014 : AbilityBase {
    RoleController role;
    SkillCreated created;


    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is RoleController) {
            role = (RoleController)para.target;

            role.status.frozen.Add(true);
        }
        else if (para.target is SkillCreated) {
            created = (SkillCreated)para.target;

            created.status.frozen.Add(true);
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
        if (role != null) {
            role.status.frozen.Remove(true);
        }
        if (created != null) {
            created.status.frozen.Remove(true);
        }
    }
}
