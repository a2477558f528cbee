/*
 * Adds a configured rate to the harmRate collection of each HarmAble under the target and keeps
 * the affected components. MyPause removes the rate from them, MyRestart adds it back, and MyStop
 * goes through MyPause. The enable flag keeps additions and removals balanced, because MyPause
 * only removes while enabled and MyRestart only adds while disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 伤害改变
/// </summary>
public class Ability1045 : AbilityBase
{
    public float rate;
    bool enable = true;
    List<HarmAble> has = new List<HarmAble>();
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        var para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');

        this.rate = Convert.ToSingle(para[0]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        RoleController role;
        SkillCreated sc;
        // HarmAble components are looked for under the SkillCreated first. The role is searched
        // only when there is no SkillCreated or it has none.
        CheckTarget(para.target, out sc, out role);
        HarmAble[] ha = null;
        if (sc != null)
        {
            ha = sc.GetComponentsInChildren<HarmAble>();
        }
        if (ha == null || ha.Length == 0)
        {
            if (role != null)
                ha = role.GetComponentsInChildren<HarmAble>();
            else
            {
                Debug.LogError("目标错误:" + para.target.transform.GetPath() + HashtableTool.ToJson(sa.info, 0));
            }
        }


        // While paused, Execute neither adds the rate nor records components, so a later MyRestart
        // does not touch those components.
        if (enable && ha != null)
        {
            foreach (var a in ha)
            {
                if (a != null && a.gameObject != null)
                {
                    a.harmRate.Add(rate);
                    has.Add(a);
                }
            }
        }
    }

    public override void MyPause()
    {
        if (!enable) return;
        enable = false;
        if (has != null)
            for (int i = 0; i < has.Count; i++)
            {
                var a = has[i];
                if (a != null && a.gameObject != null)
                {
                    a.harmRate.Remove(rate);
                }
            }
    }
    public override void MyRestart()
    {
        if (enable) return;
        enable = true;
        if (has != null)
            for (int i = 0; i < has.Count; i++)
            {
                var a = has[i];
                if (a != null && a.gameObject != null)
                {
                    a.harmRate.Add(rate);
                }
            }
    }

    public override void MyStop()
    {
        base.MyStop();
        MyPause();
    }
}
