/*
 * Gives the enclosing SkillCreated's owner a fixed amount of energy every rate seconds. Execute
 * works once per instance and starts the loop through MyRestart. MyPause stops the coroutine and
 * clears its handle. MyRestart always pauses first, so at most one loop runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Ability1023 : AbilityBase {
    /// <summary>
    /// 能量恢复间隔时间
    /// </summary>
    public float rate;

    /// <summary>
    /// 每次恢复的能量
    /// </summary>
    public float energy;

    bool started = false;

    CzfCoroutine myTask;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        rate = Convert.ToSingle(arr[0]);
        energy = Convert.ToSingle(arr[1]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (started) {
            Debug.LogError("重复启动!");
            return;
        }
        started = true;
        MyRestart();
    }

    IEnumerator MyTask(float rate, float energy) {
        float time = 0;
        while (true) {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            if (time >= rate) {
                // The timer restarts at 0 on each grant, and a fresh coroutine from MyRestart
                // starts it at 0 too, so pausing discards partial progress.
                time = 0;
                // The owner is looked up again on each grant rather than cached.
                FightController.current.ChangeEnergy(sa.GetComponentInParent<SkillCreated>().owner, energy);
            }
        }
    }

    public override void MyPause() {
        if (myTask != null) {
            sa.StopCzfTask(myTask);
            myTask = null;
        }
    }

    public override void MyRestart() {
        MyPause();
        // rate and energy are passed as values, so later changes to the fields do not reach a loop
        // that is already running.
        myTask = sa.StartCzfTask(MyTask(rate, energy));
    }
}
