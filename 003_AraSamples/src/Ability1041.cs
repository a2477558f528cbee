/*
 * While active, stops the targeted role from attacking by adding a true entry to
 * status.cantAttack, which MyStop removes; other targets are ignored without a log.
 */
using System.Collections.Generic;

using UnityEngine;
/// <summary>
/// 禁止 攻击
/// </summary>
public class Ability1041 : AbilityBase
{
    private RoleController role;
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is RoleController)
        {
            role = (RoleController)para.target;
            role.status.cantAttack.Add(true);
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (role != null)
        {
            role.status.cantAttack.Remove(true);
        }
    }
}
