/*
 * Applies harm to one target at a fixed interval for as long as the coroutine runs. Execute works
 * once per instance. It resolves a HarmAble directly from the target or through a RoleController
 * or SkillServant target. It then starts the loop on this ability's own object. The loop scales
 * the harm once by the enclosing owner's harm rate before ticking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 持续掉血Mono
/// </summary>
public class Ability1017 : AbilityBase {

    /// <summary>
    /// 伤害间隔时间
    /// </summary>
    public float harmRate;
    /// <summary>
    /// 伤害
    /// </summary>
    public float harm;

    /// <summary>
    /// The resolved target; it stays null for any other target kind, and Execute then returns
    /// without starting the loop.
    /// </summary>
    HarmAble harmAble;

    bool started = false;
    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        harmRate = Convert.ToSingle(arr[0]);
        harm = Convert.ToSingle(arr[1]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (started) {
            Debug.LogError("重复启动!");
            return;
        }
        // The flag is set before the target check, so even an unusable target blocks later Execute
        // calls.
        started = true;

        if (para.target is HarmAble) {
            harmAble = (HarmAble)para.target;
        }
        else if (para.target is RoleController) {
            RoleController role = (RoleController)para.target;
            harmAble = role.harmAble;
        }
        else if (para.target is SkillServant) {
            SkillServant servant = (SkillServant)para.target;
            harmAble = servant.harmAble;
        }

        if (harmAble == null) {
            Debug.Log("错误的目标");
            return;
        }

        sa.StartCzfTask(MyTask(harmRate, harm));
    }

    IEnumerator MyTask(float harmRate, float harm) {
        SkillCreated sc = sa.GetComponentInParent<SkillCreated>();
        if (sc != null && sc.owner != null) {
            // The owner's rate is read once at start, so later rate changes do not reach this
            // loop.
            harm = harm * sc.owner.status.GetHarmRate();
        }
        float time = 0;
        while (true) {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            if (time >= harmRate) {
                // Resetting to 0 drops overshoot; for example, interval 1 with ticks of 0.3 hits
                // at 1.2, 2.4 and so on.
                time = 0;
                harmAble.Harm(harm, sc);
            }
        }
    }
}
