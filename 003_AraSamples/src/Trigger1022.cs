/*
 * Applies an effect at regular times to every unit that is touching a created skill. Collisions
 * reported through OnTrigger add matching units to targets. A looping task, started in MyStart and
 * stopped in MyStop through coro, waits interval once and then every rate seconds of unfrozen
 * time. On each pulse it drops the targets that ss.CheckInRange rejects and triggers on the rest.
 * The targets list is the state that the collision handler and the task share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 常驻技能每 x 周除引用次碰撞单位 的 触发器
/// </summary>
public class Trigger1022 : TriggerBase {

    public float interval;
    public float rate;
    public SkillCreated ss;
    public CzfCoroutine coro;
    /// <summary>
    /// Filled by MyTrigger and pruned by the task; nothing checks for duplicates, so a unit added
    /// twice is triggered twice per pulse.
    /// </summary>
    public List<MonoBehaviour> targets = new List<MonoBehaviour>();
    public Trigger1022()
        : base() {
    }

    public override void LoadConfig(System.Collections.Hashtable config) {
        base.LoadConfig(config);
        // The format is "interval|rate": "1|0.5" gives a first pulse after about one second, then
        // one about every half second.
        string[] parlist = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        interval = System.Convert.ToSingle(parlist[0]);
        rate = System.Convert.ToSingle(parlist[1]);
        // Only targets 1 and 2 collect units; any other value is logged here, and MyTrigger then
        // adds nothing.
        if (target != 1 && target != 2) {
            Debug.LogError("未知的target:" + target);
        }
    }

    public override void MyStart() {
        base.MyStart();
        ss = sa.GetComponentInParent<SkillCreated>();
        if (ss != null) {
            ss.OnTrigger += MyTrigger;
            // The handle is kept so MyStop can stop this endless task.
            coro= ss.StartCzfTask(MyTriggerTask());
        }
        else {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null) {
                Debug.LogError("只能挂载在召唤物上:" + TrasformTool.GetPath(sa.transform));
            }
        }
    }
    void MyTrigger(MyCollider2D collider) {
        switch (target) {
            case 0://效果作用在自己
                return;
            case 1://效果作用在服务物上
                    // Target 1 takes enemy roles and enemy servants whose type is not TYPE_1;
                    // target 2 below takes only enemy roles.
                    if(collider.owner is RoleController){
                        RoleController role=(RoleController)collider.owner;
                        if(role.team!=ss.GetTeam()){
                            targets.Add(collider.owner);
                        }
                    }else if(collider.owner is SkillServant){
                        SkillServant skillServant=(SkillServant)collider.owner;
                        if(skillServant.type!= SkillServant.ServantType.TYPE_1&&skillServant.GetTeam()!=ss.GetTeam()){
                            targets.Add(collider.owner);
                        }
                    }       
                break;
            case 2://敌人
                if (collider.owner is RoleController) {
                    RoleController role = (RoleController)collider.owner;
                    if (role.team != ss.GetTeam()) {
                        targets.Add(collider.owner);
                    }
                }
                break;
            default:
                break;
        }
    }

    IEnumerator MyTriggerTask() {
        float time0 = 0;
        if (interval > 0) {
            time0 = 0;
            // The first delay runs once; frozen ticks add no time.
            while (time0 <= interval) {
                yield return CzfFixedUpdateManager.wait;
				//正常冻结不计时
				if (!ss.status.IsFrozen())
				{
					time0 += CzfFixedUpdateManager.deltaTime;
				}
            }
        }

        // This loop never ends by itself; only StopCzfTask in MyStop ends it.
        while (true) {
            time0 = 0;
            while (time0 <= rate) {
                yield return CzfFixedUpdateManager.wait;
				//正常冻结不计时
				if (!ss.status.IsFrozen())
				{
	            	time0 += CzfFixedUpdateManager.deltaTime;
				}
            }

            // A unit out of range is removed from the list and passed to ss.RemoveCheck; i-- looks
            // again at the element that moved into its place.
            for (int i = 0; i < targets.Count; i++) {
                MonoBehaviour role = targets[i];
                if (!ss.CheckInRange(role)) {
                    targets.RemoveAt(i);
                    ss.RemoveCheck(role);
                    i--;
                    continue;
                }
                // Each unit still in range gets its own Trigger, with the skill's charge, skillId
                // and owner.
                Trigger(new TAEventPara(role, ss.charge, ss.skillId, ss.owner));
            }
        }

    }

    public override void MyStop() {
        base.MyStop();
        if (ss != null) {
			// The task is stopped before the handler is detached.
			ss.StopCzfTask (coro);
			ss.OnTrigger -= MyTrigger;
        }
    }

}
