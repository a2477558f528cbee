/*
 * Applies a short lockdown to the role that triggered it. When Execute gets a RoleController
 * target and at least triggerTime seconds of fixed-update time have passed, the target's status
 * gets a move rate of 0 and flags that block skills and attacks. After dtTime seconds the task
 * removes those same entries. TriggerInit undoes a running lock early, before a new trigger and on
 * MyStop, so each set of added entries is removed exactly once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


using LitJson;
using WelviTor;
using PrideNor;
/// <summary>
/// 特效触发
/// 施放后 轻微减速并不能施法、攻击
/// </summary>
public class Ability1140 : AbilityBase
{
    
    /// <summary>
    /// 后摇时间
    /// </summary>
    public float dtTime;
    /// <summary>
    /// 触发冷却时间
    /// </summary>
    public float triggerTime;
    private float lastTriggerTime;

    private CzfCoroutine hitC;
    private RoleController roleController;

    public Ability1140()
        : base()
    {
       
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // Fields are split on '|': the first is the lock duration and the second is the cooldown.
        // For example, "0.5|3" gives a 0.5 s lock that can recur every 3 s, and a missing second
        // field falls back to 3.
        string[] times = HashtableTool.GetVal<String>(config, "abilitynumber").Split('|');
        if(times.Length >= 1)
        {
            dtTime = Convert.ToSingle(times[0]);
        }
        else
        {
            dtTime = 1f;
        }
        if (times.Length >= 2)
        {
            triggerTime = Convert.ToSingle(times[1]);
        }
        else
        {
            triggerTime = 3f;
        }

    }
    public override void MyStart()
    {
        base.MyStart();
        // Backdating the last trigger by one full cooldown lets the very first Execute pass the
        // cooldown check at once.
        lastTriggerTime = CzfFixedUpdateManager.time - triggerTime;
    }
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        //特效触发
        if (CzfFixedUpdateManager.time - lastTriggerTime >= triggerTime && para.target != null && para.target is RoleController)
        {
            // The old lock must be released before roleController is overwritten; otherwise its
            // status entries could never be removed.
            TriggerInit();
            roleController = para.target as RoleController;
            lastTriggerTime = CzfFixedUpdateManager.time;
            // The handle is kept so TriggerInit can stop this task before it reaches its own
            // cleanup.
            hitC = MonoBehaviourTool.StartCzfTask(sa, MyTask());
        }
    }
    private IEnumerator MyTask()
    {
        float waitTime = dtTime;
        roleController.status.moveRate.Add(0f);
        roleController.status.cantSkill.Add(true);
        roleController.status.cantAttack.Add(true);
        // The countdown runs in fixed ticks. For example, dtTime 1 with a deltaTime of 0.02 lasts
        // 50 ticks.
        while(waitTime > 0)
        {
            yield return CzfFixedUpdateManager.wait;
            waitTime -= CzfFixedUpdateManager.deltaTime;
        }
        roleController.status.moveRate.Remove(0f);
        roleController.status.cantSkill.Remove(true);
        roleController.status.cantAttack.Remove(true);
        // A null roleController tells TriggerInit there is nothing left to undo.
        roleController = null;
    }
    private void TriggerInit()
    {
        if (hitC != null)
        {
            MonoBehaviourTool.StopCzfTask(sa, hitC);
            hitC = null;
        }
        if (roleController != null)
        {
            roleController.status.moveRate.Remove(0f);
            roleController.status.cantSkill.Remove(true);
            roleController.status.cantAttack.Remove(true);
            roleController = null;
        }
    }
    public override void MyStop()
    {
        base.MyStop();
        // Stopping the ability releases any lock that is still active on a target.
        TriggerInit();
    }

}
