/*
 * Reads stageId from the first '|' part of abilitynumber. Execute resolves a role through
 * CheckTarget and stores it, taking the owner of a found SkillCreated over a found role. When
 * neither is found, it logs the target name.
 */
using System;
using System.Collections;
using UnityEngine;
//开启词条
public class Ability1055 : AbilityBase
{
    public string stageId;
    RoleController role;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        var para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');

        this.stageId = Convert.ToString(para[0]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        SkillCreated sc;
        CheckTarget(para.target, out sc, out role);
        if (sc != null)
            role = sc.owner;
        else if (role == null)
        {
            Debug.LogError("目标错误:" + para.target.name);
            return;
        }
    }
}
