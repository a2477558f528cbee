/*
 * While active, blocks the targeted role from using skills: Execute adds a true entry to
 * status.cantSkill and MyStop removes it. Only the most recently targeted role is kept for the
 * removal.
 */
using UnityEngine;

/// <summary>
/// 打断
/// </summary>
public class Ability1036 : AbilityBase
{
    private RoleController role;
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is RoleController)
        {
            role = (RoleController)para.target;
            role.status.cantSkill.Add(true);
        }
        else
        {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (role != null)
        {
            role.status.cantSkill.Remove(true);
        }
    }
}
