/*
 * Applies an effect at regular times to every role standing on a stage. MyStart attaches
 * MyStartTask to the stage's OnMyStart; each time that fires, the old task is stopped and a new
 * one started, so one loop runs per trigger. The loop waits interval once, then every rate seconds
 * of time in which stage.servant is not frozen. When stage.canTirgger is set it triggers on each
 * role in standRoles. MyStop detaches the handler and stops the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

//每隔x且小于y的触发
public class Trigger1025 : TriggerBase {

    public float interval;
    public float rate;
    public Stage stage;
    /// <summary>
    /// The running loop; it is replaced on each stage start and stopped in MyStop.
    /// </summary>
    public CzfCoroutine coro;

    public Trigger1025()
        : base() {
    }

    public override void LoadConfig(System.Collections.Hashtable config) {
        base.LoadConfig(config);
        string[] parlist = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        interval = System.Convert.ToSingle(parlist[0]);
        // The format is "interval|rate"; both fields are needed, or the parse throws.
        rate = System.Convert.ToSingle(parlist[1]);
    }

    public override void MyStart() {
        base.MyStart();
        stage = sa.GetComponentInParent<Stage>();



        if (stage != null) {
            // Removing before adding keeps one subscription if MyStart runs again.
            stage.OnMyStart -= MyStartTask;
            stage.OnMyStart += MyStartTask;
        }
        else {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null) {
                Debug.LogError("只能挂载在地形上:" + TrasformTool.GetPath(sa.transform));
            }
        }
    }

    public override void MyStop() {
        base.MyStop();
        if (stage != null) {
            stage.OnMyStart -= MyStartTask;
            stage.StopCzfTask(coro);
        }
    }

    void MyStartTask(Stage sc) {
        // The earlier loop is stopped before a new one starts, so repeated stage starts do not
        // stack loops.
        stage.StopCzfTask(coro);
        coro = stage.StartCzfTask(MyTriggerTask());
    }

    IEnumerator MyTriggerTask() {
        // The status object is read once when the task starts and used for every later freeze
        // check.
        var status = stage.servant.status;
        float time0 = 0;

        if (interval > 0) {
            time0 = 0;
            while (time0 <= interval) {
                yield return CzfFixedUpdateManager.wait;
                //正常冻结不计时
                if (!status.IsFrozen()) {
                    time0 += CzfFixedUpdateManager.deltaTime;
                }
            }
        }

        while (true) {
            time0 = 0;
            while (time0 <= rate) {
                yield return CzfFixedUpdateManager.wait;
                //正常冻结不计时
                if (!status.IsFrozen()) {
                    time0 += CzfFixedUpdateManager.deltaTime;
                }
            }



            // While canTirgger is false the pulse is skipped, but the timer still restarts, so the
            // next chance comes a full rate later.
            if (!stage.canTirgger) {
                continue;
            }

            // Only target 1 does anything; every other value only logs.
            switch (target) {
                case 0://效果作用在自己
                    UnityEngine.Debug.LogError("未定义的target:" + target);
                    break;
                case 1:
                    for (int i = 0; i < stage.standRoles.Count; i++) {
						RoleController role = stage.standRoles [i];
						// Stage pulses pass charge 0, id 0 and no owner.
						Trigger (new TAEventPara (role, 0, 0, null));
                    }
                    break;
                case 2://效果作用在服务物上
                    UnityEngine.Debug.LogError("未定义的target:" + target);
                    break;
                case 3://效果作用在服务物上
                    UnityEngine.Debug.LogError("未定义的target:" + target);
                    break;
                case 4://效果作用在服务物上
                    UnityEngine.Debug.LogError("未定义的target:" + target);
                    break;
                case 5://单例触发
                    UnityEngine.Debug.LogError("未定义的target:" + target);
                    break;
                default:
                    UnityEngine.Debug.LogError("未定义的target:" + target);
                    break;
            }

        }

    }

}
