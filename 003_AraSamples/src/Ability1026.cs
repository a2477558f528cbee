/*
 * Makes the servant above the event target drift between random points around the spot where it
 * stood when the ability started. LoadConfig reads range and speed from the "abilitynumber"
 * string. Execute refuses a second start and finds the SkillServant. MyTask then runs on sa as an
 * endless fixed-step loop: move to a point, then pause.
 */
using UnityEngine;using DG.Tweening;
using System.Collections;

/// <summary>
/// 箭矢来回浮动
/// </summary>
public class Ability1026 : AbilityBase
{
    public int range;
    public SkillServant servant;
    public float speed;
    private bool started;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        // Expects "range|speed"; e.g. "2|1.5" gives a range of 2 and a speed of 1.5.
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        range = System.Convert.ToInt32(nubmers[0]);
        speed = System.Convert.ToSingle(nubmers[1]);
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
        servant = para.target.GetComponentInParent<SkillServant>();
        if (servant == null)
        {
            Debug.Log("错误的目标");
            // Resetting started lets a later Execute try again after the servant lookup fails.
            started = false;
            return;
        }
        MonoBehaviourTool.StartCzfTask(sa, MyTask());
    }

    private IEnumerator MyTask()
    {
        var pos0 = servant.transform.position;

        while (true)
        {
            // The point is offset from pos0, the starting position, and not from the current one,
            // so the servant keeps circling its origin; each axis offset comes from
            // FightController.Rand(-range, range).
            var target = pos0 + Vector3.up * FightController.Rand(-range, range) + Vector3.left * FightController.Rand(-range, range);

            var pos = servant.transform.position;
            target -= pos;
            // Travel time is distance divided by speed; e.g. a distance of 3 at speed 1.5 takes 2
            // seconds of fixed steps.
            var cost = target.magnitude / speed;

            target = target.normalized;

            var time = 0f;
            while (time < cost)
            {
                yield return CzfFixedUpdateManager.wait;
                time += CzfFixedUpdateManager.deltaTime;
                // The direction was normalized above, so each step moves speed times deltaTime
                // toward the chosen point.
                servant.transform.Translate(target * speed * CzfFixedUpdateManager.deltaTime);
            }

            // Pause length is a Rand(1, 5) roll divided by 10; e.g. a roll of 3 waits 0.3 seconds.
            var stay = FightController.Rand(1, 5) / 10f;
            time = 0f;
            while (time < stay)
            {
                yield return CzfFixedUpdateManager.wait;
                time += CzfFixedUpdateManager.deltaTime;
            }
        }
    }
}
