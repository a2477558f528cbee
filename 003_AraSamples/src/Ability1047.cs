/*
 * Makes a RoleController or SkillCreated target fall with constant acceleration g. Execute stores
 * the target and starts Down on it, and MyStop stops the task through whichever target started it.
 * The fall runs until stopped, and speed does not build while the target is frozen.
 */
using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// 下坠
/// </summary>
public class Ability1047 : AbilityBase
{
    public float g;
    RoleController role;
    SkillCreated created;
    CzfCoroutine task;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        var para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');

        this.g = Convert.ToSingle(para[0]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is RoleController)
        {
            role = (RoleController)para.target;
            task = role.StartCzfTask(Down());
        }
        else if (para.target is SkillCreated)
        {
            created = (SkillCreated)para.target;
            task = created.StartCzfTask(Down());
        }
        else
        {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (task != null)
        {
            if (role != null)
            {
                role.StopCzfTask(task);
            }
            if (created != null)
            {
                created.StopCzfTask(task);
            }
        }
    }

    IEnumerator Down()
    {
        Transform trans;
        RoleStatus status;
        // Down reads the fields that Execute set before starting it, so the target must be stored
        // before the task is started.
        if (role != null)
        {
            trans = role.transform;
            status = role.status;
        }
        else if (created != null)
        {
            trans = created.transform;
            status = created.status;
        }
        else
        {
            Debug.LogError("目标错误:");
            yield break;
        }

        var downSpeed = 0f;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            if (status.IsFrozen()) continue;
            // Each tick, speed grows by g times dt and the position drops by speed times dt. For
            // example, with g 10 and dt 0.02 the speed reaches 1 after 5 ticks, and that tick
            // moves 0.02.
            downSpeed += g * CzfFixedUpdateManager.deltaTime;
            trans.Translate(Vector3.down * downSpeed * CzfFixedUpdateManager.deltaTime, Space.World);
        }
    }
}
