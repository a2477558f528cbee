/*
 * Seals one random sealable skill of a target role. Execute adds that skill's modelId to
 * status.seal and locks its UI item for the locally shown role. It remembers role and num so
 * MyStop can undo both. When no skill is sealed, role is set back to null, so MyStop does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 封印技能
/// </summary>
public class Ability1120 : AbilityBase
{
    int num;
    RoleController role;
    public override void MyStart()
    {
        base.MyStart();
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        
       
        if (para.target is RoleController)
        {
            role = para.target as RoleController;
            // Nothing is sealed once the role already has three or more sealed ids.
            if (role.status.seal.Count>2)//选取技能数量大于三时不选取
            {
                role = null;
                return;
            }
            // This check makes sure at least one skill with a non-zero, unsealed modelId exists.
            // Without it, the random retry loop below could never end.
            if (!role.skills.Any(s => s.modelId != 0 && !role.status.seal.Contains(s.modelId)))
            {
                role = null;
                return;
            }
            do
            {
                // Keeps drawing indices until one lands on a skill whose modelId is non-zero and
                // not yet sealed.
                num = FightController.Rand(0, role.skills.Count);
            } while (role.status.seal.Contains(role.skills[num].modelId)||role.skills[num].modelId==0);//排除主动技能和已经封印的技能所需数字
            if (!role.status.seal.Contains(role.skills[num].modelId))
            {
                role.status.seal.Add(role.skills[num].modelId);
                if (FightController.current.roleController==role)
                {
                    ZWidget<GameWidget>.instance.skillItems[role.skills[num].modelId].LockSkill(true);
                }
            }
        }
        else
        {
            Debug.LogError("目标错误:"+(para.target.name));
        }
       

    }

    bool Trigger(bool bln)
    {
        
        return false;
    }

    /// <summary>
    /// 脚本被删除时
    /// </summary>
    public override void MyStop()
    {
        base.MyStop();
        if (role!=null)
        {
            // Unlocking is decided by CheckMyControl, while locking used a direct comparison with
            // the current roleController.
            if (FightController.current.CheckMyControl(role))
            {
                ZWidget<GameWidget>.instance.skillItems[role.skills[num].modelId].LockSkill(false);
            }    
            role.status.seal.Remove(role.skills[num].modelId);
        }
    }

   
}
