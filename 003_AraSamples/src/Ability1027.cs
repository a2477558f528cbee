/*
 * Fires a volley of count arrows of type arrowId from the role the event targets, one every rate
 * seconds. LoadConfig parses "rate|count|arrowId". Execute accepts only a RoleController target
 * and starts MyTask on sa. MyTask first builds and initializes every arrow while hidden, all aimed
 * at the role's lastTarget and all sharing one arrowsGroup list. It then activates and launches
 * the arrows one at a time.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;using System;

/// <summary>
/// 发射箭矢
/// </summary>
public class Ability1027 : AbilityBase
{
    public float rate;
    public int count;
    public string arrowId;
    private RoleController role;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        rate = System.Convert.ToSingle(nubmers[0]);
        count = System.Convert.ToInt32(nubmers[1]);
        arrowId = System.Convert.ToString(nubmers[2]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is RoleController)
        {
            role = (RoleController)para.target;
        }
        else
        {
            Debug.LogError("挂载错误 !");
            return;
        }

        MonoBehaviourTool.StartCzfTask(sa, MyTask(para.charge, para.skillId));
    }

    private IEnumerator MyTask(float charge, int skillId)
    {
        var time = 0f;
        // Captured once, so arrows launched later still aim at the point chosen when the volley
        // began.
        Vector2 targetRole = role.lastTarget;

        var arrowGroup = new List<SkillArrow>();
        var createdArrow = new List<SkillArrow>();
        for (int i = 0; i < count; ++i)
        {//先创建好
            var arrow = SkillArrowManager.current.GetArrow(arrowId, charge, skillId, role);

            arrow.Init(role, role.lastArrowPos, targetRole);

            // Every arrow in the volley refers to this same list, so each one can reach the whole
            // group.
            arrow.arrowsGroup = arrowGroup;
            arrowGroup.Add(arrow);

            createdArrow.Add(arrow);
            // Kept hidden until its turn, so it neither shows nor flies before MyStart.
            arrow.gameObject.SetActive(false);
        }

        for (int i = 0; i < createdArrow.Count; ++i)
        {//再发射
            var arrow = createdArrow[i];
            arrow.gameObject.SetActive(true);
            if (arrow != null && arrow.gameObject != null) arrow.MyStart(role);
            time = 0f;
            // The gap runs until elapsed time passes rate, and it also runs after the last arrow;
            // e.g. a rate of 0.1 with 0.02 steps waits about five or six steps.
            while (time <= rate)
            {
                yield return CzfFixedUpdateManager.wait;
                time += CzfFixedUpdateManager.deltaTime;
            }
        }
    }
}
