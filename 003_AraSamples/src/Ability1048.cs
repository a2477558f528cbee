/*
 * Deals a configured harm amount, scaled by the harm rate of the owner of the SkillCreated above
 * this ability. The target must be a HarmAble, or reach one through a RoleController or
 * SkillServant. Any other target is ignored.
 */
using System;
using System.Collections;
using UnityEngine;
public class Ability1048 : AbilityBase
{
    public float harm;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        var para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        this.harm = Convert.ToSingle(para[0]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        var created = sa.GetComponentInParent<SkillCreated>();
        // For example, harm 100 with GetHarmRate 1.5 deals 150. This local shadows the field.
        var harm = this.harm * created.owner.status.GetHarmRate();
        if (para.target is HarmAble)
        {
            var role = (HarmAble)para.target;
            if (role != null) role.Harm(harm, created);
        }
        else if (para.target is RoleController)
        {
            var role = (RoleController)para.target;
            if (role.harmAble != null) role.harmAble.Harm(harm, created);
        }
        else if (para.target is SkillServant)
        {
            var ss = (SkillServant)para.target;
            if (ss.harmAble != null) ss.harmAble.Harm(harm, created);
        }
    }
}
