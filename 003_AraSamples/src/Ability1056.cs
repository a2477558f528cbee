/*
 * Hooks the role found by CheckTarget so that each arrow passed to its OnAttackArrow gets an affix
 * of type affixId from SkillAffixManager. The affix is built with this ability's stored charge,
 * fromRole and skillId and the arrow's affixs list. MyStop removes the hook.
 */
using System;
using System.Collections;
using UnityEngine;
//主动技能添加词条
public class Ability1056 : AbilityBase
{
    public string affixId;
    RoleController role;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        var para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');

        this.affixId = Convert.ToString(para[0]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        SkillCreated sc;
        CheckTarget(para.target, out sc, out role);
        if (role != null)
        {
            // Unsubscribing before subscribing keeps one handler per role across repeated Execute
            // calls.
            role.OnAttackArrow -= AttackArrow;
            role.OnAttackArrow += AttackArrow;
        }
        else
        {
            Debug.LogError("目标错误:" + para.target.transform.GetPath());
        }
    }

    private void AttackArrow(SkillArrow arrow)
    {
        var affix = SkillAffixManager.current.GetAffix(affixId, para.charge, para.fromRole, para.skillId, arrow.affixs);
        // The new affix's MyStart is called here only when the arrow has already started.
        if (arrow.started)
            affix.MyStart();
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
