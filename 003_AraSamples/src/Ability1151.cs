/*
 * Pushes a servant along its own up direction at a configured speed on every fixed tick, from
 * Execute until MyStop halts the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ability1151 : AbilityBase {

    public float speed;

    private SkillServant servant;
    private CzfCoroutine coroutine;
    
    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] outPuts = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        speed = Convert.ToSingle(outPuts[0]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is SkillServant) {
            servant = (SkillServant)para.target;
            // The coroutine handle is kept so that MyStop can stop this exact task on the servant.
            coroutine = MonoBehaviourTool.StartCzfTask(servant,MyMove(),null);
        } else {
            Debug.LogError("目标错误");
        }
    }

    private IEnumerator MyMove() {
        float time = 0;
        while (true) {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            // Translate works in local space by default, so each tick moves the servant by speed
            // times the tick length, e.g. 3 × 0.02 = 0.06 units.
            servant.transform.Translate(Vector3.up * speed*CzfFixedUpdateManager.deltaTime);
        }
    }

    public override void MyStop() {
        base.MyStop();
        if (servant!=null) {
            MonoBehaviourTool.StopCzfTask(servant, coroutine);
        }
    }
}
