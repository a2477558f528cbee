/*
 * Fires a configured number of skill arrows from a role toward its last target, one at a time on a
 * fixed-tick timer. Execute starts a coroutine on the role, and that coroutine reads the count,
 * arrowId and rate set by LoadConfig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ability1150 : AbilityBase {

    private int count;
    private string arrowId;
    private float rate;

    private RoleController role;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        // The "abilitynumber" entry holds the count, the arrow id and the interval in that order,
        // separated by '|'.
        string[] outPuts = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        count= Convert.ToInt32(outPuts[0]);
        arrowId = Convert.ToString(outPuts[1]);
        rate = Convert.ToSingle(outPuts[2]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is RoleController) {
            role = (RoleController)para.target;
        } else {
            Debug.Log("挂载目标错误");
        }
        MonoBehaviourTool.StartCzfTask(role, CreatArrow(para.charge,para.skillId), null);
    }

    private IEnumerator CreatArrow(float charge,int skillId) {
        float time = 0;
        int i = 0;
        while (i < count) {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            // The timer resets only when an arrow is spawned, so one arrow appears per interval of
            // fixed-tick time.
            if(time> rate) {
                float x = FightController.Rand(-4.5f, 4.5f);
                float y = FightController.Rand(-3f, 5f);
                Vector3 statPos = role.transform.position;
                // Each arrow aims at the last target, shifted by a random offset with x in
                // -4.5..4.5 and y in -3..5.
                Vector3 endPos = (Vector3)role.lastTarget + new Vector3(x, y, 0);
                SkillArrow arrow = SkillArrowManager.current.GetArrow(arrowId,charge,skillId,role);
                arrow.Init(role, statPos, endPos);
                arrow.MyStart(role);
                i++;
                time = 0;
            }
        }
    }
}
