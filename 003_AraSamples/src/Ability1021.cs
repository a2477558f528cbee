/*
 * Hides the role or SkillCreated found above the event target, unless that role is
 * FightController's controlled role. MyStop shows the hidden object again.
 */
using UnityEngine;

/// <summary>
/// 检查技能设置隐藏
/// </summary>
public class Ability1021 : AbilityBase {
    /// <summary>
    /// The object hidden last; MyStop only reverses that one.
    /// </summary>
    CzfMonoBehaviour trans;

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        //检查技能使用者是否玩家
        RoleController role=para.target.GetComponentInParent<RoleController>();

        if(role!=null) {
            // The controlled role is never hidden, and trans keeps its previous value.
            if(role.id==FightController.controlRoleId) {
                return;
            }
            trans = role;
        }
        else {
            //查找顶层
            trans= para.target.GetComponentInParent<SkillCreated>();
        }

        if(trans==null) {
            Debug.Log("错误的目标");
            return;
        }

        //隐藏自身
        trans.HiddenSelf();
    }

    public override void MyStop() {
        base.MyStop();
        if (trans != null) {
            trans.HiddenSelf(false);
        }
    }
}
