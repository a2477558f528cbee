/*
 * Applies a movement rate to roles and skill objects for as long as the ability runs. Each Execute
 * adds moveRate to the target's status.moveRate and records the target. MyStart clears the
 * records, and MyStop removes the same value from every recorded target. A rate of exactly zero
 * also adds a hold entry, but only on roles.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 减移速
/// </summary>
public class Ability1035 : AbilityBase
{
    public float moveRate;
    /// <summary>
    /// Records what Execute changed, so MyStop can undo exactly those changes.
    /// </summary>
    private readonly List<RoleController> roles = new List<RoleController>();
    private readonly List<SkillCreated> myScs = new List<SkillCreated>();

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        moveRate = System.Convert.ToSingle(nubmers[0]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is RoleController)
        {
            var role = (RoleController)para.target;
            // Add and Remove pair up by value, so each Execute is matched by one Remove in MyStop.
            role.status.moveRate.Add(moveRate);
            // A rate of zero also adds a true entry to isHold, which MyStop removes again.
            if (moveRate.Equals(0))
            {
                role.status.isHold.Add(true);
            }
            roles.Add(role);
        }
        else if (para.target is SkillCreated)
        {
            var sc = (SkillCreated)para.target;
            sc.status.moveRate.Add(moveRate);
            myScs.Add(sc);
        }
        else
        {
            Debug.LogError("目标错误:"+ para.target.gameObject.name);
        }
    }

    public override void MyStart()
    {
        base.MyStart();
        // Forgets targets from an earlier run, so MyStop undoes only this run's changes.
        roles.Clear();
        myScs.Clear();
    }

    public override void MyStop()
    {
        base.MyStop();
        // A target hit twice is listed twice and gets two removals, matching its two additions.
        for(int i = 0; i < roles.Count; ++i)
        {
            var role = roles[i];
            role.status.moveRate.Remove(moveRate);
            if (moveRate.Equals(0))
            {
                role.status.isHold.Remove(true);
            }
        }
        for (int i = 0; i < myScs.Count; ++i)
        {
            var sc = myScs[i];
            sc.status.moveRate.Remove(moveRate);
        }
    }
}
