/*
 * Freezes a role or a summoned object by adding a true entry to its status.isHold when executed,
 * and removes one such entry from each remembered target when stopped; any other target type only
 * logs an error.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色和召唤物冰冻
/// </summary>
public class Ability1131 : AbilityBase
{
    RoleController role;
    SkillCreated created;

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if(para.target is RoleController)
        {
            role = (RoleController)para.target;
            role.status.isHold.Add(true);
        }
        else if(para.target is SkillCreated)
        {
            created = (SkillCreated)para.target;
            created.status.isHold.Add(true);
        }
        else
        {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }

    private bool Trigger(bool bln)
    {
        return false;
    }

    public override void MyStop()
    {
        base.MyStop();
        // Only the most recent role and the most recent summoned target are remembered, so each
        // stop releases one hold per kind of target.
        if(role != null)
        {
            role.status.isHold.Remove(true);
        }
        if(created != null)
        {
            created.status.isHold.Remove(true);
        }
    }
}
