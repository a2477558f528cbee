/*
 * Slides the SkillCreated above the event target horizontally by len over time seconds, in the
 * direction its right vector points along x. Execute runs once per instance and starts MyTask on
 * sa. MyTask lerps x on each fixed step and pauses while the object is frozen.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 直线移动
/// </summary>
public class Ability1034 : AbilityBase
{
    public float time;
    public float len;
    private bool started;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        time = System.Convert.ToSingle(nubmers[0]);
        len = System.Convert.ToSingle(nubmers[1]);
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
        SkillCreated parent = para.target.GetComponentInParent<SkillCreated>();
        if (parent == null)
        {
            Debug.Log("错误的目标");
        }

        MonoBehaviourTool.StartCzfTask(sa, MyTask(parent));
    }

    private IEnumerator MyTask(SkillCreated sc)
    {
        var speed = len / time;

        var x0 = sc.transform.position.x;
        var x1 = x0 + len;
        // Facing left (right.x < 0) moves the goal to the other side of x0.
        if (sc.transform.right.x < 0)
        {
            x1 = x0 - len;
        }
        if (x0 > x1)
        {
            // A negative speed when moving left keeps cost positive; e.g. a len of 4, a time of 2
            // and x0 = 0 facing left give x1 = -4, a speed of -2 and a cost of 2 seconds.
            speed = -speed;
        }

        var cost = (x1 - x0) / speed;
        var t = 0f;
        while (t <= cost)
        {
            yield return CzfFixedUpdateManager.wait;
            if (sc.status.IsFrozen())
            {
                // Frozen steps do not advance t, so the slide resumes where it stopped.
                continue;
            }
            t += CzfFixedUpdateManager.deltaTime;
            sc.transform.position = sc.transform.position.SetX(Mathf.Lerp(x0, x1, t / cost));
        }
    }
}
