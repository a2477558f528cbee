/*
 * Grows the SkillCreated above the event target from its current scale to rate times that scale
 * over rateTime seconds. LoadConfig reads "rateTime|rate". Execute allows only one start per
 * instance, and MyTask on sa lerps localScale on each fixed step.
 */
using System.Collections;using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;using System;

/// <summary>
/// 持续放大倍数
/// </summary>
public class Ability1028 : AbilityBase
{
    public float rateTime;
    public float rate;

    private bool started;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        rateTime = System.Convert.ToSingle(nubmers[0]);
        rate = System.Convert.ToSingle(nubmers[1]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (started)
        {
            Debug.LogError("重复启动!");
            return;
        }
        started = true;
        var parent = para.target.GetComponentInParent<SkillCreated>();
        if (parent == null)
        {
            Debug.Log("错误的目标");
        }

        MonoBehaviourTool.StartCzfTask(sa, MyTask(parent));
    }

    private IEnumerator MyTask(SkillCreated sc)
    {
        var scale0 = sc.transform.localScale;
        // e.g. a scale of (1,1,1) with rate 2 ends at (2,2,2); halfway through rateTime it is
        // (1.5,1.5,1.5).
        var scale1 = scale0 * rate;
        var time = 0f;
        while(time <= rateTime)
        {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            sc.transform.localScale = Vector3.Lerp(scale0, scale1, time / rateTime);
        }
        // Assigns exactly scale1 after the loop, whatever fraction the last step reached.
        sc.transform.localScale = scale1;
    }
}
