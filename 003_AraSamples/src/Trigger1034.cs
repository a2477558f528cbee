/*
 * Tracks enemy RoleControllers reported by the SkillCreated's OnTrigger. Every 10 fixed-update
 * waits, it fires once for each collected role that has left the skill's range. MyStart subscribes
 * and starts the polling coroutine on the skill. MyStop unsubscribes and stops that coroutine
 * through the handle kept in coro.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Trigger1034 : TriggerBase
{
    public List<MonoBehaviour> targets = new List<MonoBehaviour>();
    SkillCreated ss;
    /// <summary>
    /// Handle returned when the task starts. MyStop passes it back to StopCzfTask to end the loop.
    /// </summary>
    public CzfCoroutine coro;
    public override void MyStart()
    {
        if (target != 1)
        {
            Debug.LogError("未知的target:" + target);
        }
        base.MyStart();

        ss = sa.GetComponentInParent<SkillCreated>();
        if (ss != null)
        {
            ss.OnTrigger += MyTrigger;
            coro = MonoBehaviourTool.StartCzfTask(ss, MyTriggerTask());
        }
        else
        {
            SkillAffixManager skillAffixManager = sa.GetComponentInParent<SkillAffixManager>();
            if (skillAffixManager == null)
            {
                Debug.LogError("Trigger1034 只能挂载在召唤物上");
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (ss != null)
        {
            ss.OnTrigger -= MyTrigger;
            ss.StopCzfTask(coro);
        }
    }

    IEnumerator MyTriggerTask()
    {
        // Nothing inside the loop ends it. It runs until MyStop stops it.
        while (true)
        {
            for (int i = 0; i < 10; i++)
            {
                yield return CzfFixedUpdateManager.wait;
            }
            for (int i = 0; i < targets.Count; i++)
            {
                MonoBehaviour mon = targets[i];
                if (!ss.CheckInRange(mon))
                {
                    targets.RemoveAt(i);
                    ss.RemoveCheck(mon);
                    // Example: with targets A, B, C and A out of range, A is removed and i drops
                    // to -1, then rises to 0, so B (now at slot 0) is checked next.
                    i--;
                    // The event carries the role that left, together with the skill's charge,
                    // skill id and owner.
                    Trigger(new TAEventPara(mon, ss.charge, ss.skillId, ss.owner));
                }
            }
        }
    }

    void MyTrigger(MyCollider2D collider)
    {
        if (target == 1)
        {
            if (collider.owner is RoleController)
            {
                RoleController rc = (RoleController)(collider.owner);
                // Roles on the owner's team are never collected, so they never fire on leaving.
                if (rc.team != ss.owner.team)
                {
                    targets.Add(rc);
                }
            }
        }
    }
}
