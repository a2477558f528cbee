/*
 * Moves the SkillCreated above the event target in a straight line from where it is to the
 * configured point (x, y) at constant speed, using a fixed-step coroutine that holds still while
 * the target is frozen. LoadConfig must run first, and a second Execute is refused.
 */
using System;
using System.Collections;
using UnityEngine;
//追踪-短传
public class Ability1044 : AbilityBase
{
    public float speed;
    public float x;
    public float y;
    bool started;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        var para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        this.speed = Convert.ToSingle(para[0]);
        this.x = Convert.ToSingle(para[1]);
        this.y = Convert.ToSingle(para[2]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (started) { Debug.LogError("重复启动!"); return; }
        started = true;
        var sc = para.target.GetComponentInParent<SkillCreated>();
        if (sc == null) { Debug.Log("错误的目标"); return; }
        sa.StartCzfTask(MyTask(sc));
    }
    private IEnumerator MyTask(SkillCreated sc)
    {
        var fromPos = sc.transform.position;
        var toPos = new Vector3(x, y);
        // This is the travel time in seconds. For example, a distance of 10 at speed 5 gives cost
        // 2, so t / cost runs from 0 to 1. The point has z 0, so the object's z also moves to 0.
        var cost = (toPos - fromPos).magnitude / speed;
        var t = 0f;
        while (t <= cost)
        {
            yield return CzfFixedUpdateManager.wait;
            if (sc.status.IsFrozen()) continue;
            t += CzfFixedUpdateManager.deltaTime;
            sc.transform.position = Vector3.Lerp(fromPos, toPos, t / cost);
        }
    }
}
