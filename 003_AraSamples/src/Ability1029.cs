/*
 * Adds each configured servant to the RoleController above the event target, or to the
 * SkillCreated above it if there is no role. LoadConfig takes the first "|" field of
 * "abilitynumber" and splits it on commas into servantIds. Execute hands each non-empty id to
 * SkillServantManager along with the source role, charge and skill id.
 */
using System.Collections.Generic;

using UnityEngine;using System;

/// <summary>
/// 召唤随从
/// </summary>
public class Ability1029 : AbilityBase
{
    public List<string> servantIds;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        var ids = System.Convert.ToString(nubmers[0]);
        // e.g. "101,102|x" gives servantIds of ["101","102"].
        servantIds = new List<string>(ids.Split(','));
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        // A RoleController ancestor wins over a SkillCreated one.
        MonoBehaviour realTarget = para.target.GetComponentInParent<RoleController>();
        if (realTarget == null)
        {
            realTarget = para.target.GetComponentInParent<SkillCreated>();
        }
        if (realTarget == null)
        {
            Debug.Log("错误的目标");
        }
        foreach (var servantId in servantIds)
        {
            // Skips empty entries, such as the one a trailing comma leaves in "101,".
            if (servantId != null && servantId != string.Empty)
            {
                SkillServantManager.current.ServantAddToTarget(servantId, para.fromRole, realTarget, para.charge, para.skillId, false, null);
            }
        }
    }
}
