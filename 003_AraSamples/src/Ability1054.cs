/*
 * Gives the energy amount, read as the first '|' part of abilitynumber, to the RoleController
 * above the event target through FightController.current.ChangeEnergy. A target without a role is
 * only logged.
 */
using System;
using System.Collections;
using UnityEngine;
//回蓝
public class Ability1054 : AbilityBase
{
    public float energy;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        var para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');

        this.energy = Convert.ToSingle(para[0]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        var role = para.target.GetComponentInParent<RoleController>();
        if (role != null)
            FightController.current.ChangeEnergy(role, energy, true);
        else
            Debug.LogError("错误的目标");
    }
}
