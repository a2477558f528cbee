/*
 * Periodically summons servants at the event target's position: the first on the first tick, then
 * one every time seconds until count have been made. Execute resets the counter, stores the target
 * and starts the coroutine on that target. MyStop later stops that coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 隔几秒生成几个特效
/// </summary>
public class Ability1009 : AbilityBase {
    /// <summary>
    /// 间隔时间
    /// </summary>
    public float time;
    /// <summary>
    /// 总数量
    /// </summary>
    public int count;

    public string createid;

    MonoBehaviour mono;

    CzfCoroutine coro;

    int index;

    float timer;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        time = Convert.ToSingle(arr[0]);
        createid = arr[1];
        count = Convert.ToInt32(arr[2]);
    }

    public override void Execute(TAEventPara para) {
        // index is reset before each run, so a repeated Execute spawns the full count again.
        index = 0;
        base.Execute(para);
        mono = para.target;
        // Starting timer at time makes the first tick spawn at once.
        timer = time;
        coro = mono.StartCzfTask(MyTask(para));
    }

    IEnumerator MyTask(TAEventPara data) {
        while (true) {
            yield return CzfFixedUpdateManager.wait;
            // After count spawns the loop keeps ticking but does nothing until stopped.
            if (index < count) {
                if (timer < time) {
                    timer += CzfFixedUpdateManager.deltaTime;
                }
                else {
                    Hashtable gameServantItem = GamePara.skillServant[createid];
                    Vector2 pos = data.target.transform.position;
                    //召唤物
                    SkillServantManager.current.GetServant(createid, pos, data.fromRole, data.charge, data.skillId);
                    index++;
                    // Resetting to 0 drops any overshoot. For example, with time 1 and ticks of
                    // 0.3, a spawn comes on tick 1. Timer then climbs 0.3, 0.6, 0.9, 1.2, and the
                    // next spawn comes on tick 6.
                    timer = 0;
                }
            }
        }
    }

    public override void MyStop() {
        base.MyStop();
        // Stops the coroutine on the target captured by the most recent Execute.
        mono.StopCzfTask(coro);
    }
}
