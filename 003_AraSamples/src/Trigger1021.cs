/*
 * Fires a skill's effect a fixed time after each time the created skill touches a floor layer.
 * MyStart attaches MyTrigger to the parent SkillCreated's OnTrigger. Each collision starts its own
 * task on FightController.current, so several touches make several timers that overlap. The task
 * drops colliders that are not floor, waits interval seconds of unfrozen time, then triggers by
 * target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 路面每 x 碰撞一次 的 触发器
/// </summary>
public class Trigger1021 : TriggerBase {

    public float interval;
    public SkillCreated sc;

    public Trigger1021()
        : base() {
    }

    public override void LoadConfig(System.Collections.Hashtable config) {
        base.LoadConfig(config);
        string[] parlist = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        // Only the first "|" field is read; a missing or non-numeric value makes Convert.ToSingle
        // throw.
        interval = System.Convert.ToSingle(parlist[0]);
    }

    public override void MyStart() {
        base.MyStart();
        sc = sa.GetComponentInParent<SkillCreated>();
        if (sc != null) {
            sc.OnTrigger += MyTrigger;
        }
        else {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null) {
                Debug.LogError("Trigger1005 只能挂载在单位上:" + TrasformTool.GetPath(sa.transform));
            }
        }
    }

    public override void MyStop() {
        base.MyStop();
        if (sc != null) {
            sc.OnTrigger -= MyTrigger;
        }
    }

    void MyTrigger(MyCollider2D collider) {
        if (FightController.current != null) {
            // The task runs on FightController instead of sc; with no current FightController the
            // collision is dropped.
            FightController.current.StartCzfTask(MyTriggerTask(sc, collider, interval));
        }
    }

    IEnumerator MyTriggerTask(SkillCreated skillCreated, MyCollider2D collider, float time) {
        // Only the LeftFloor and RightFloor layers pass; any other collider ends the task before
        // it waits.
        if (collider.gameObject.layer != LayerMask.NameToLayer("LeftFloor") && collider.gameObject.layer != LayerMask.NameToLayer("RightFloor")) {
            yield break;
        }

        // An interval of 0 or less skips the wait and triggers at once.
        if (time > 0) {
            float time0 = 0;
            // Because the test is <=, the wait ends on the first tick where the sum passes
            // interval: with 0.5 and steps of 0.2 that is after three ticks, at 0.6.
            while (time0 <= time) {
                yield return CzfFixedUpdateManager.wait;
				//正常冻结不计时
				if (!sc.status.IsFrozen())
				{
                	// A tick where sc is frozen still passes but adds no time, so freezing makes
                	// the wait longer.
                	time0 += CzfFixedUpdateManager.deltaTime;
				}
            }
        }
        // Target 0 is the skill itself, 2 its owner, 3 the opposing team's GetRole result, and 4
        // all opposing roles; 1 only logs.
        switch (target) {
            case 0://效果作用在自己
                Trigger(new TAEventPara(skillCreated, skillCreated.charge, skillCreated.skillId, skillCreated.owner));//效果作用在自身上
                break;
            case 1://效果作用在服务物上
                Debug.LogError("没有目标1");
                break;
            case 2:
                Trigger(new TAEventPara(skillCreated.owner, skillCreated.charge, skillCreated.skillId, skillCreated.owner));
                break;
            case 3:
                Trigger(new TAEventPara(skillCreated.owner.team.otherTeam.GetRole(), skillCreated.charge, skillCreated.skillId, skillCreated.owner));
                break;
            case 4:
                TriggerGroup(TAEventPara.GetList(new System.Collections.Generic.List<MonoBehaviour>(skillCreated.owner.team.otherTeam.GetAllRole().ToArray()), skillCreated.charge, skillCreated.skillId, skillCreated.owner));
                break;
            default:
                UnityEngine.Debug.LogError("未定义的target:" + target);
                break;
        }
    }

}
