/*
 * Hooks the role found by CheckTarget so that each arrow passed to its OnAttackArrow receives the
 * servant buffid through SkillServantManager. The call uses the arrow's owner and this ability's
 * stored charge and skillId. MyStop removes the hook.
 */
using System;
using System.Collections;
using UnityEngine;
//主动技能Buff
public class Ability1057 : AbilityBase
{
    public string buffid;
    RoleController role;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        var para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        this.buffid = Convert.ToString(para[0]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        SkillCreated sc;
        CheckTarget(para.target, out sc, out role);
        if (role != null)
        {
            // Removing the handler first means repeated Execute calls leave one subscription, so
            // each arrow gets the buff from this ability once.
            role.OnAttackArrow -= AttackArrow;
            role.OnAttackArrow += AttackArrow;
        }
        else
        {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }

    private void AttackArrow(SkillArrow arrow)
    {
        SkillServantManager.current.ServantAddToTarget(buffid, arrow.owner, arrow, para.charge, para.skillId, false, null);
    }

    public override void MyStop()
    {
        base.MyStop();
        if (role != null)
        {
            role.OnAttackArrow -= AttackArrow;
        }
    }
}
