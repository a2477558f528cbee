/*
 * Drives a SkillCreated that drops in at the owner's last target. Execute places it at that x and
 * the configured height bornPos, hooks MyTrigger on its OnTrigger, and starts MyTask on sa. MyTask
 * moves it toward len above the map's leftDown marker until MyTrigger reports a servant's
 * standable Stage. If that happens, it lingers for removeTime and is then destroyed; otherwise it
 * is destroyed as soon as the move ends. MyStop unhooks the trigger.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 镰刀
/// </summary>
public class Ability1032 : AbilityBase
{
    public float time;
    public float len;
    public float removeTime;
    /// <summary>
    /// A y coordinate; config order is "bornPos|time|len|removeTime".
    /// </summary>
    private float bornPos;

    private SkillCreated skillCreated;

    private bool started;
    /// <summary>
    /// Set by MyTrigger; it ends the move loop and enables the linger loop.
    /// </summary>
    private bool stopMove;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        bornPos = System.Convert.ToSingle(nubmers[0]);
        time = System.Convert.ToSingle(nubmers[1]);
        len = System.Convert.ToSingle(nubmers[2]);
        removeTime = System.Convert.ToSingle(nubmers[3]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (started)
        {
            Debug.LogError("重复启动!");
            return;
        }
        stopMove = false;
        skillCreated = null;
        started = true;
        skillCreated = para.target.GetComponentInParent<SkillCreated>();
        if (skillCreated == null)
        {
            Debug.Log("错误的目标");
        }

        skillCreated.OnTrigger += MyTrigger;
        var target = skillCreated.owner.lastTarget;
        // Only x comes from the target; y is always the configured bornPos.
        skillCreated.transform.position = new Vector2(target.x, bornPos);
        MonoBehaviourTool.StartCzfTask(sa, MyTask(skillCreated));
    }

    private IEnumerator MyTask(SkillCreated sc)
    {
        var speed = len / time;

        var y0 = sc.transform.position.y;
        var y1 = FightMap.current.leftDown.transform.position.y + len;

        // e.g. a bornPos of -2, a leftDown y of 0, a len of 4 and a time of 2 give a speed of 2
        // and a cost of (4 + 2) / 2 = 3 seconds.
        var cost = (y1 - y0) / speed;
        var t = 0f;
        while (!stopMove && t <= cost)
        {
            yield return CzfFixedUpdateManager.wait;
            // Frozen steps do not advance t, so the move pauses in place.
            if (sc.status.IsFrozen())
            {
                continue;
            }
            t += CzfFixedUpdateManager.deltaTime;
            sc.transform.position = sc.transform.position.SetY(Mathf.Lerp(y0, y1, t / cost));
        }

        //停留一点时间
        var t2 = 0f;
        // Lingers only when a trigger halted the move; after a full move stopMove is false and
        // destruction follows at once.
        while(stopMove && t2 <= removeTime)
        {
            yield return CzfFixedUpdateManager.wait;
            t2 += CzfFixedUpdateManager.deltaTime;
        }

        skillCreated.MyDestroy(para.fromRole, true);
    }

    private void MyTrigger(MyCollider2D collider)
    {
        if (stopMove)
        {
            return;
        }
        // Only a SkillServant collider carrying a Stage with canStand set halts the movement;
        // every other hit is ignored.
        if (!(collider.owner is SkillServant))
        {
            return;
        }
        var servant = (SkillServant)collider.owner;
        var stage = collider.GetComponent<Stage>();
        if(stage == null)
        {
            return;
        }
        if (!stage.canStand)
        {
            return;
        }
        stopMove = true;
    }

    public override void MyStop()
    {
        base.MyStop();
        // Removes the handler added in Execute, so the SkillCreated stops calling back into this
        // ability.
        skillCreated.OnTrigger -= MyTrigger;
    }
}
