/*
 * Raises a series of arrows up out of the ground beneath the enemy role. After an initial wait,
 * each round shows a start effect at the enemy's x, waits delay seconds, then spawns an arrow
 * rising from below the enemy's ground and schedules an attack effect. ArrowStop reveals the arrow
 * through a material mask, holds it at a height chosen from the enemy's vertical position, and
 * destroys it after liveTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ability1155 : AbilityBase {

    private float wait_Time;
    private int count;
    private float rate;
    private string arrowId;
    private float delay;
    private float liveTime;
    private string startEffect;
    private string attackEffect;
    private float attackWaitPalyTime;

    private RoleController role;
    private RoleController enemyRole;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        // The '|' separated fields are, in order: wait time, count, interval, arrow id, delay,
        // lifetime, start effect, attack effect, and attack effect wait.
        string[] outPuts = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        wait_Time = Convert.ToSingle(outPuts[0]);
        count= Convert.ToInt32(outPuts[1]);
        rate = Convert.ToSingle(outPuts[2]);
        arrowId = Convert.ToString(outPuts[3]);
        delay = Convert.ToSingle(outPuts[4]);
        liveTime = Convert.ToSingle(outPuts[5]);
        startEffect = outPuts[6];
        attackEffect = outPuts[7];
        attackWaitPalyTime = Convert.ToSingle(outPuts[8]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is RoleController) {
            role = (RoleController)para.target;
            enemyRole = role.team.otherTeam.GetRole();
            MonoBehaviourTool.StartCzfTask(role, CreatServant(para.charge,para.skillId), null);
        }
    }

    private IEnumerator CreatServant(float charge, int skillId) {
        float time = 0;
        int i = 0;
        float delay_time=0;
        float waitTime = 0;
        while (i < count) {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            waitTime += CzfFixedUpdateManager.deltaTime;
            // Nothing is spawned until wait_Time has passed. Neither time nor waitTime advances
            // during the delay loop below, so each interval is measured from the end of the
            // previous spawn.
            if (waitTime>wait_Time) {
                if (time > rate&&i<count) {
                    float high;
                    // The stop height depends on the enemy's y: at or above 2.8 it is -5.86, at or
                    // below 0 it is -7, and otherwise -5.51.
                    if (enemyRole.transform.position.y >= 2.8f) {
                        high = -5.86f;
                    } else if (enemyRole.transform.position.y <= 0) {
                        high = -7f;
                    } else {
                        high = -5.51f;
                    }
                    time = 0;
                    // The arrow starts 10 units below the enemy team's down object and aims 30
                    // units above it, at the enemy's x.
                    Vector3 startPos = new Vector3(enemyRole.transform.position.x, enemyRole.team.down.transform.position.y - 10, 0);
                    Vector2 endPos = new Vector2(enemyRole.transform.position.x, enemyRole.team.down.transform.position.y + 30);
                    FightEffect fe = EffectManager.current.CreateEffect(startEffect, VectorTool.SetY(startPos, high), Quaternion.identity, enemyRole.team.plat, false);
                    fe.MyStart();
                    while (delay_time < delay) {
                        delay_time = delay_time + CzfFixedUpdateManager.deltaTime;
                        yield return CzfFixedUpdateManager.wait;
                    }
                    fe.MyStop();
                    SkillArrow arrow = SkillArrowManager.current.GetArrow(arrowId, charge, skillId, role);
                    arrow.Init(role, startPos, endPos);
                    arrow.OnFly = null;
                    arrow.MyStart(role);
                    arrow.GetComponent<BoxCollider2D>().enabled = true;
                    // The attack effect task runs on CzfFixedUpdateManager.current rather than on
                    // the arrow, and places the effect at y -4.64 after attackWaitPalyTime.
                    MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, WaitPlayEffect(VectorTool.SetY(startPos, -4.64f)),null);
                    MonoBehaviourTool.StartCzfTask(arrow, ArrowStop(arrow, high), null);
                    delay_time = 0;
                    i++;
                }
            }
        }
    }

    private IEnumerator WaitPlayEffect(Vector3 vec) {
        float nowTime=0;
        while (nowTime<attackWaitPalyTime) {
            yield return CzfFixedUpdateManager.wait;
            nowTime = nowTime + CzfFixedUpdateManager.deltaTime;
        }
        EffectManager.current.CreateEffect(attackEffect,vec,Quaternion.identity,enemyRole.team.plat,false);
    }

    /// <summary>
    /// Installed as the flight handler once the arrow reaches its stop height; it moves nothing and
    /// reports zero.
    /// </summary>
    private float Fly(SkillArrow arrow, float t) {
        return 0;
    }

    private IEnumerator ArrowStop(SkillArrow arrow, float high) {
        float time = 0;
        float value = 0;
        List<Material> materials;
        // Two arrow types supply their own material lists. For any other arrow, the materials of
        // its Renderer components are collected.
        if (arrow is SkillArrow80013) {
            materials= ((SkillArrow80013)arrow).materials;
        } else if (arrow is SkillArrow40001) {
            materials = ((SkillArrow40001)arrow).materials;
        }else {
            Renderer[] rArr = arrow.GetComponents<Renderer>();
            materials = new List<Material>(rArr.Length);
            foreach (Renderer r in rArr) {
                materials.Add(r.material);
            }
        }
        while (true) {
            foreach(Material mat in materials) {
                // The mask is written before each wait, so a value computed in one tick takes
                // effect in the next.
                mat.SetFloat("_MaskX", value);
            }
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            if (arrow.transform.position.y >= -14.95f) {
                // The mask grows with height above -14.95; at y = -4.95 it is 10/10 - 0.0532 =
                // 0.9468. Below -14.95 it keeps its last value.
                value =(arrow.transform.position.y+14.95f)/10f-0.0532f;
            }
            // Once the arrow reaches high, it is held there every tick and its SkillArrowRotate
            // child is disabled.
            if (arrow.transform.position.y >= high) {
                arrow.transform.position = VectorTool.SetY(arrow.transform.position, high);
                arrow.OnFly = Fly;
                if (arrow.GetComponentInChildren<SkillArrowRotate>() != null) {
                    arrow.GetComponentInChildren<SkillArrowRotate>().enabled = false;
                }
                
            }
            // After liveTime seconds the arrow is pinned at high, its rotation is turned back on,
            // and it is destroyed, which ends the coroutine.
            if (time > liveTime) {
                arrow.transform.position = VectorTool.SetY(arrow.transform.position, high);
                if (arrow.GetComponentInChildren<SkillArrowRotate>() != null) {
                    arrow.GetComponentInChildren<SkillArrowRotate>().enabled = true;
                }
                arrow.MyDestroy(arrow.owner, true);
                break;
            }
        }
    }
}
