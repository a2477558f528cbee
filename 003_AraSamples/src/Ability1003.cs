/*
 * Moves the summoned servant this ability sits under along a quadratic Bezier arc, once per
 * fixed-update tick. The arc runs from the owner's last arrow position to its last target, or to a
 * random point near that target. LoadConfig reads the speed, the random flag and an optional arc
 * height from the pipe-separated config. MyStart must find a SkillServant among the parents and
 * registers the movement coroutine with it. MyStop stops and unregisters that same coroutine
 * handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 治疗大地
/// </summary>
public class Ability1003 : AbilityBase {
    /// <summary>
    /// 速度
    /// </summary>
    float speed;
    /// <summary>
    /// 是随机位置还是目标位置
    /// </summary>
    bool isRange;

    SkillServant servant;

    /// <summary>
    /// Handle that both starts and stops go through, so MyStop can undo exactly what MyStart
    /// registered.
    /// </summary>
    CzfCoroutine coroutine;

    /// <summary>
    /// Height of the arc's middle control point, used unless a third config value replaces it.
    /// </summary>
    float offset = 8;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        speed = Convert.ToSingle(arr[0]);
        isRange = Convert.ToBoolean(arr[1]);
        if (arr.Length >= 3) {
            offset = Convert.ToSingle(arr[2]);
        }
    }

    public override void MyStart() {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null) {
            coroutine = servant.StartCzfTask(MoveTask);
            servant.AddAction(coroutine);
        }
        else {
            Debug.Log("只能挂载在召唤物上");
        }
    }

    IEnumerator MoveTask() {
        Vector3 bornPos;
        if (servant.owner.left) {
            bornPos = FightMap.current.rightRolePos.transform.position;
        }
        else {
            bornPos = FightMap.current.leftRolePos.transform.position;
        }
        Vector3 B = Vector3.zero;
        Vector3 startPos = servant.owner.lastArrowPos;
        Vector3 endPos = Vector3.zero;
        // With the random flag set, the end point is jittered by up to 4 units in x and y around
        // the last target.
        if (isRange) {
            endPos = servant.owner.lastTarget + new Vector2(FightController.Rand(-4f, 4f), FightController.Rand(-4f, 4f));
        }
        else {
            endPos = servant.owner.lastTarget;
        }
        float timer = 0;

        // Scales speed by flight distance over the distance from the start to the opposite side's
        // role position. For example, flight 5, start-to-side 10 and speed 8 give 4. The result is
        // stored back into the field.
        speed = (startPos - endPos).magnitude / (startPos - bornPos).magnitude * speed;

        // The control point sits halfway between start and end in x and z, with y set to offset,
        // so the curve bulges along y.
        Vector3 change = new Vector3((startPos.x + endPos.x) / 2, offset, (startPos.z + endPos.z) / 2);
        // Duration uses the distance to the unjittered last target, even when endPos was
        // randomized.
        float time = ((Vector3)servant.owner.lastTarget - startPos).magnitude / speed;
        //贝塞尔曲线公式
        while (true) {
            yield return CzfFixedUpdateManager.wait;
            timer += CzfFixedUpdateManager.deltaTime;
            //用来代替参数，过程中碰到的重复字符串
            float t = timer / time;
            //表达式
            float t1 = (1 - t) * (1 - t);
            // t runs from 0 to 1 over time seconds; for example, time 2 and timer 0.5 give t 0.25.
            float t2 = (1 - t) * t;
            float t3 = t * t;
            // At t 0.25 the weights are 0.5625 for start, 0.375 for the control point and 0.0625
            // for end; the three weights always sum to 1.
            B = startPos * (t1) + 2 * t2 * change + t3 * endPos;
            Vector3 B_t = B - servant.transform.position;//飞行方向
            servant.transform.Rotate(Vector3.forward * 30 * CzfFixedUpdateManager.deltaTime);
            // Adding B minus the current position places the servant exactly on B. The Rotate call
            // just before spins it 30 degrees per second about its z axis.
            servant.transform.position = servant.transform.position + B_t;
        }
    }

    public override void MyStop() {
        if (servant != null) {
            servant.StopCzfTask(coroutine);
            servant.RemoveAction(coroutine);
        }
    }
}
