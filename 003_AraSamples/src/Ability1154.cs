/*
 * Replaces an arrow's flight with a quadratic Bezier curve from its owner to the owner's last
 * target, bent vertically at the midpoint by a random height. Execute computes the flight time and
 * the control point, then installs MyFly as OnFly, which advances the arrow along the curve each
 * tick. Touching servants with certain names either switches the arrow to a deflection coroutine
 * or clears its flight handler, and MyStop undoes those changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ability1154 : AbilityBase {

    private float speed;
    private float limit_down;
    private float limit_up;

    private SkillArrow arrow;
    private CzfCoroutine coroutine;
    private Vector3 B = Vector3.zero;
    private Vector3 bornPos;
    private Vector3 startPos = Vector3.zero;
    private Vector3 endPos = Vector3.zero;
    private Vector3 change = Vector3.zero;
    private float time;
    private float num;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        // The config order is speed, upper limit, lower limit.
        string[] outPuts = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        speed = Convert.ToSingle(outPuts[0]);
        limit_up = Convert.ToSingle(outPuts[1]);
        limit_down = Convert.ToSingle(outPuts[2]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is SkillArrow) {
            arrow = (SkillArrow)para.target;
            arrow.OnTrigger -= MyTrigger;
            arrow.OnTrigger += MyTrigger;
            startPos = arrow.owner.transform.position;
            endPos = (Vector3)arrow.owner.lastTarget;
            if (arrow.owner.left) {
                bornPos = FightMap.current.rightRolePos.transform.position;
            } else {
                bornPos = FightMap.current.leftRolePos.transform.position;
            }
            // The flight time is the time needed to cover start-to-bornPos at speed, scaled by the
            // ratio of the target distance to that range, which reduces to target distance /
            // speed. For example, distances 20 and 10 at speed 10 give 2 × 0.5 = 1 s.
            time= (startPos - bornPos).magnitude / speed;
            time = (startPos - endPos).magnitude / (startPos - bornPos).magnitude * time;
            // The height limits shrink by the same ratio, so a target half as far away gets half
            // the arc height.
            limit_down = limit_down * (startPos - endPos).magnitude / (startPos - bornPos).magnitude;
            limit_up = limit_up * (startPos - endPos).magnitude / (startPos - bornPos).magnitude;
            // The control point sits above or below the midpoint of start and end by a random
            // height between the scaled limits.
            change = (startPos + endPos) / 2 + new Vector3(0, FightController.Rand(limit_down,limit_up), 0);
            arrow.OnFly = MyFly;
        }
    }

    private float MyFly(SkillArrow arrow, float h) {
        num += CzfFixedUpdateManager.deltaTime;
        // n runs from 0 at launch to 1 after time seconds. At n = 0.5 the three curve weights are
        // 0.25, 0.5 and 0.25.
        float n = num / time;
        float a = (1 - n) * (1 - n);
        float b = (1 - n) * n;
        float c = n * n;
        B = a * startPos + 2 * b * change + c * endPos;
        Vector3 arrowMove = B - arrow.transform.position;
        // The speed is set so that one tick moves the arrow exactly onto the curve point. The
        // arrow's right axis then faces that velocity, and the return value is the distance
        // covered this tick.
        arrow.nowSpeed = (Vector2)(arrowMove.magnitude / CzfFixedUpdateManager.deltaTime*arrowMove.normalized);
        arrow.transform.position = arrow.transform.position + (Vector3)arrow.nowSpeed * CzfFixedUpdateManager.deltaTime;
        arrow.transform.right = arrow.nowSpeed;
        return (arrow.nowSpeed.magnitude * CzfFixedUpdateManager.deltaTime);
    }

    public override void MyStop() {
        base.MyStop();
        if (arrow != null) {
            arrow.OnFly -= MyFly;
            MonoBehaviourTool.StopCzfTask(arrow, coroutine);
            arrow.GetComponent<BoxCollider2D>().enabled = true;
            arrow.GetComponent<MyCollider2D>().enabled=true;
        }
    }

    private void MyTrigger(MyCollider2D collider) {
        if (collider.owner is SkillServant) {
            SkillServant collServant = (SkillServant)collider.owner;
            bool p = true;
            if (collServant.name== "YP_60035") {
                // Hitting a YP_60035 servant of a different owner stops the curve flight and
                // starts the deflection coroutine. Hitting YP_60030 clears the flight handler.
                if (p&&collServant.owner != arrow.owner) {
                    arrow.OnFly -= MyFly;
                    coroutine=MonoBehaviourTool.StartCzfTask(arrow, ArrowMove(arrow), null);
                    p = false;
                }
            }
            if (collServant.name== "YP_60030") {
                arrow.OnFly = null;
            }
        }
    }

    private IEnumerator ArrowMove(SkillArrow arrow) {
        float time = 0;
        Vector2 arrowOldSpeed;
        Vector2 arrowNowSpeed;
        // Deflected arrows blend from (1, 1) to (1.5, 3.5) over 0.1 s when their team is not on
        // the left, with x mirrored otherwise. The loop runs until MyStop stops it.
        if (!arrow.owner.team.left) {
            arrowOldSpeed = new Vector2(1, 1);
            arrowNowSpeed = new Vector2(1.5f, 3.5f);
        } else {
            arrowOldSpeed = new Vector2(-1, 1);
            arrowNowSpeed = new Vector2(-1.5f, 3.5f);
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
                Vector3 s = Vector3.Slerp(arrowOldSpeed, arrowNowSpeed, time*10);
                arrow.nowSpeed = s;
            }
        }
    }
}
