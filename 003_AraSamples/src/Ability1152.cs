/*
 * Makes a servant act as a deflector: once attached, its trigger callback inspects whatever it
 * touches. Enemy arrows with durability below value_harm are bent away from the servant's centre
 * by a coroutine. Wind-tagged servants with low hp are destroyed. Weak enemy servants tagged
 * "sportive" are knocked into a falling arc. Both coroutines disable the victim's colliders, and
 * destroy handlers turn them back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ability1152 : AbilityBase {

    private float value_harm;
    private float value_hp;

    private SkillServant servant;
    private CzfCoroutine czf;
    private CzfCoroutine coroutine;
    /// <summary>
    /// Keyed by arrow so that ArrowDestroy can find and stop the deflection task of the arrow being
    /// destroyed.
    /// </summary>
    private Dictionary<SkillCreated, CzfCoroutine> arrowTasks = new Dictionary<SkillCreated, CzfCoroutine>();

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] outPuts = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        value_harm = Convert.ToSingle(outPuts[0]);
        value_hp= Convert.ToSingle(outPuts[1]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is SkillServant) {
            servant = (SkillServant)para.target;
            // Removing the handler before adding it keeps repeated Execute calls from registering
            // MyTrigger twice.
            servant.OnTrigger -= MyTrigger;
            servant.OnTrigger += MyTrigger;
        } else {
            Debug.LogError("挂载错误");
        }
    }

    private void MyTrigger(MyCollider2D collider) {
        if (collider.owner is SkillCreated) {
            if (collider.owner.GetComponentInParent<SkillArrow>() != null) {
                SkillArrow arrow = collider.owner.GetComponentInParent<SkillArrow>();
                if (arrow.GetTeam() != servant.owner.team) {
                    float durable = HashtableTool.GetVal<float>(arrow.info, "durable");
                    // Only arrows weaker than value_harm are deflected. For example, with
                    // value_harm 5 an arrow of durability 3 bounces off and one of durability 5
                    // passes.
                    if (durable < value_harm) {
                        coroutine = MonoBehaviourTool.StartCzfTask(arrow, ArrowMove(arrow), null);
                        arrowTasks[arrow] = coroutine;
                        arrow.OnMyDestroy -= ArrowDestroy;
                        arrow.OnMyDestroy += ArrowDestroy;
                    }
                }
            } else if (collider.owner.GetComponentInParent<SkillServant>() != null) {
                SkillServant servant = collider.owner.GetComponentInParent<SkillServant>();
                // A wind-tagged servant with hp at or below value_hp is destroyed. When its hp
                // equals value_hp exactly, this ability's own servant is destroyed as well.
                if (HashtableTool.GetVal<string>(servant.info, "tag").Contains("wind")) {
                    float servantHp = HashtableTool.GetVal<float>(servant.info, "hp");
                    if (servantHp <= value_hp) {
                        servant.MyDestroy(servant.owner, true);
                    }
                    if (servantHp == value_hp) {
                        this.servant.MyDestroy(this.servant.owner, true);
                    }
                }
                if (servant.GetTeam() != this.servant.owner.team) {
                    int hp = HashtableTool.GetVal<int>(servant.info, "hp");
                    // The knock-back needs an enemy servant whose hp is below value_hp and whose
                    // tag contains "sportive".
                    if (hp < value_hp) {
                        if (HashtableTool.GetVal<string>(servant.info, "tag").Contains("sportive")) {
                            czf = MonoBehaviourTool.StartCzfTask(servant, () => ServantMove(servant), null);
                            // The task is also registered with the servant through AddAction, and
                            // ServantDestroy turns its colliders back on when the servant is
                            // destroyed.
                            servant.AddAction(czf);
                            servant.OnMyDestroy -= ServantDestroy;
                            servant.OnMyDestroy += ServantDestroy;
                        }
                    }
                }
            }
        }
    }

    private IEnumerator ArrowMove(SkillArrow arrow) {
        // Clearing OnFly detaches any flight handler on the arrow, so this coroutine alone sets
        // its speed.
        arrow.OnFly = null;
        float time = 0;
        Vector2 arrowOldSpeed = arrow.nowSpeed;
        Debug.Log(arrow.nowSpeed);
        float oldSpeed = arrowOldSpeed.magnitude;
        Vector2 centerPos = servant.myCollider.coll.bounds.center;
        Vector2 triggerPos = arrow.transform.position;
        Vector2 lookTop = triggerPos - centerPos;
        Vector2 arrowArm = -(Vector2)arrow.transform.right;
        // returnArm is lookTop rotated by the angle that VectorTool.GetAngle measures between
        // lookTop and the arrow's backward direction.
        float angle = -VectorTool.GetAngle(lookTop,arrowArm);
        Vector2 returnArm = VectorTool.Rotate(lookTop, -angle, Vector3.forward);
        Vector2 arrowNowSpeed;
        // If the return direction lies within 30 degrees of the arrow's backward direction, a
        // fixed velocity is used: (5, -3.5) when the team is not on the left and (-5, -3.5)
        // otherwise. Otherwise the arrow keeps its old speed magnitude along returnArm.
        if (Vector2.Angle(arrowArm,returnArm)<30) {
            if (!arrow.owner.team.left) {
                arrowNowSpeed = new Vector2(5, -3.5f);
            } else {
                arrowNowSpeed = new Vector2(-5, -3.5f);
            }
        } else {
            arrowNowSpeed = returnArm.normalized * oldSpeed;
        }
        if (arrow.GetComponent<BoxCollider2D>() != null) {
            arrow.GetComponent<BoxCollider2D>().enabled = false;
        } else {
            Debug.Log("碰撞盒不合理");
        }
        arrow.GetComponent<MyCollider2D>().enabled = false;
        arrow.nowSpeed = arrowOldSpeed;
        while (true) {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            if (time < 0.1f) {
                // Slerp turns the velocity from old to new over the first 0.1 s, so at time 0.05
                // it is halfway. After that nowSpeed is left unchanged and the loop only waits
                // until the task is stopped.
                Vector3 s= Vector3.Slerp(arrowOldSpeed, arrowNowSpeed, time*10);
                arrow.nowSpeed = s;
            }
        }

    }

    /// <summary>
    /// Runs when a deflected arrow is destroyed: it restores the arrow's colliders, then stops and
    /// removes its deflection task.
    /// </summary>
    private void ArrowDestroy(SkillCreated arrow, RoleController role) {
        arrow.GetComponent<BoxCollider2D>().enabled = true;
        arrow.GetComponent<MyCollider2D>().enabled = true;
        CzfCoroutine task;
        if (arrowTasks.TryGetValue(arrow, out task)) {
            MonoBehaviourTool.StopCzfTask(arrow, task);
            arrowTasks.Remove(arrow);
        }
    }

    private IEnumerator ServantMove(SkillServant servant) {
        float time = 0;
        float g = 16;
        float servantOldSpeed;
        // Horizontal drift is -4 units per second when the owner is on the left and +4 otherwise.
        // The vertical step is g·time·deltaTime with g = 16, so the fall speed grows linearly and
        // reaches 8 units per second after 0.5 s.
        if (servant.owner.left) {
            servantOldSpeed = -4f;
        } else {
            servantOldSpeed = 4f;
        }
        if (servant.GetComponent<CircleCollider2D>() != null) {
            servant.GetComponent<CircleCollider2D>().enabled = false;
        } else {
            Debug.Log("碰撞盒不合理");
        }
        servant.GetComponent<MyCollider2D>().enabled = false;
        while (true) {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            servant.transform.position = servant.transform.position + new Vector3(servantOldSpeed * CzfFixedUpdateManager.deltaTime, -g * time * CzfFixedUpdateManager.deltaTime, 0);
        }
    }

    /// <summary>
    /// Turns back on the colliders that ServantMove switched off.
    /// </summary>
    private void ServantDestroy(SkillCreated servant, RoleController role) {
        servant.GetComponent<CircleCollider2D>().enabled = true;
        servant.GetComponent<MyCollider2D>().enabled = true;
    }
}
