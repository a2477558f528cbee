/*
 * Fires count1 volleys of count2 arrows from a role. Each volley is made at the role's arrowPos,
 * fanned out in position and angle around the aim over splitTime, launched together, and followed
 * by a wait of rate seconds. The aim is computed once from the role's lastArrowPos and lastTarget,
 * either as a straight line or from a ballistic launch velocity. Every arrow of every volley
 * shares one arrowsGroup list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//箭矢-散射
public class Ability1050 : AbilityBase
{
    public int count1;
    public int count2;
    public float rate;
    public float angle;
    public string arrowId;
    public int attackType;
    public float shake;
    RoleController role;
    public float splitTime = 0.1f;
    public float gap = 0.5f;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // The order is count1|rate|arrowId|count2|angle|gap|splitTime. attackType and shake are
        // optional and keep their current values when absent.
        var para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        this.count1 = Convert.ToInt32(para[0]);
        this.rate = Convert.ToSingle(para[1]);
        this.arrowId = Convert.ToString(para[2]);
        this.count2 = Convert.ToInt32(para[3]);
        this.angle = Convert.ToSingle(para[4]);
        this.gap = Convert.ToSingle(para[5]);
        this.splitTime = Convert.ToSingle(para[6]);
        if (para.Length > 7)
            this.attackType = Convert.ToInt32(para[7]);
        if (para.Length > 8)
            this.shake = Convert.ToSingle(para[8]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        role = para.target.GetComponentInParent<RoleController>();
        if (role == null) { Debug.LogError("目标错误"); return; }
        FightController.current.StartCzfTask(MyTask(para.charge, para.skillId));
    }
    internal IEnumerator MyTask(float charge, int skillId)
    {
        // The seed is the fixed-step clock rounded to an integer, so starts that round to the same
        // value repeat the same shake offsets.
        var rand = new System.Random(Convert.ToInt32(CzfFixedUpdateManager.time));
        var arrowsGroup = new List<SkillArrow>();
        Vector3 lastArrowPos = role.lastArrowPos;
        Vector3 lastTarget = role.lastTarget;
        //计算角度
        var v = lastTarget - lastArrowPos;
        float _angle;
        // Type 0 aims straight at the target. Any other type takes the first solution of
        // ParabolicInitialVelocity under GamePara gravity and arrowSpeed, and falls back to the
        // straight line when that returns null.
        if (attackType == 0)
            _angle = VectorTool.GetAngle(Vector2.right, (Vector2)v);
        else
        {
            var l = MathTool.ParabolicInitialVelocity((Vector2)lastArrowPos, (Vector2)lastTarget, -GamePara.gravity, GamePara.arrowSpeed);
            if (l != null)
            {
                var selected = l[0];
                var comp = Vector2.right;
                _angle = VectorTool.GetAngle(comp, selected);
            }
            else
                _angle = VectorTool.GetAngle(Vector2.right, (Vector2)v);
        }
        var rotation = Quaternion.Euler(0, 0, -_angle);
        for (int i = 0; i < count1; i++)
        {
            lastArrowPos = role.arrowPos.position;
            var lMove = new List<Vector3>();
            var lRotation = new List<Quaternion>();
            var arrowCreated = new List<SkillArrow>();
            //prepare
            for (int j = 0; j < count2; j++)
            {
                var c = SkillArrowManager.current.GetArrow(arrowId, charge, skillId, role);
                c.Init(role, lastArrowPos, (Vector2)lastTarget);
                c.arrowsGroup = arrowsGroup;
                c.arrowsGroup.Add(c);
                c.gameObject.SetActive(false);
                arrowCreated.Add(c);
            }
            var time = 0f;
            //setting
            float posAdd = 0;
            // The half-gap shift keeps an even fan symmetric. With count2 4, c runs 0, -1, 1, -2,
            // and the offsets become 0.5, -0.5, 1.5 and -1.5 gaps.
            if (count2 % 2 == 0)
            {
                posAdd = gap / 2;
            }
            for (int j = 0; j < count2; j++)
            {
                var c = GetGapCount(j);
                // Slots lie along the rotated up axis. shake adds a random offset from -shake up
                // to just under shake.
                lMove.Add(lastArrowPos + rotation * Vector3.up * (c * gap + posAdd + rand.Next(-1000, 1000) * shake / 1000));
                // Each arrow turns by c * angle / count2 degrees from the aim. For example, angle
                // 30 and count2 3 give 0, -10 and +10.
                lRotation.Add(rotation.SetZ(rotation.eulerAngles.z + c * angle / count2));
            }
            for (int j = 0; j < arrowCreated.Count; j++)
            {
                var arrow = arrowCreated[j];
                if (arrow != null && arrow.gameObject != null)
                {
                    arrowCreated[j].transform.rotation = rotation;
                    arrowCreated[j].gameObject.SetActive(true);
                }
            }
            //split
            time = 0;
            while (time <= splitTime)
            {
                yield return CzfFixedUpdateManager.wait;
                time += CzfFixedUpdateManager.deltaTime;
                for (int j = 0; j < arrowCreated.Count; j++)
                {
                    if (arrowCreated[j] != null && arrowCreated[j].gameObject != null)
                    {
                        arrowCreated[j].transform.rotation = Quaternion.Lerp(rotation, lRotation[j], time / splitTime);
                        arrowCreated[j].transform.position = Vector3.Lerp(lastArrowPos, lMove[j], time / splitTime);
                    }
                }
            }
            for (int j = 0; j < arrowCreated.Count; j++)
            {
                var arrow = arrowCreated[j];
                if (arrow != null && arrow.gameObject != null)
                {
                    // OnAttackArrow subscribers, such as Ability1056 and Ability1057, get each
                    // arrow before MyStart launches it.
                    if (arrow.owner.OnAttackArrow != null)
                        arrow.owner.OnAttackArrow(arrow);
                    arrow.MyStart(arrow.owner, false);
                }
            }
            //rate
            time = 0;
            // The wait also follows the last volley, so the coroutine ends only after rate more
            // seconds.
            while (time < rate)
            {
                yield return CzfFixedUpdateManager.wait;
                time += CzfFixedUpdateManager.deltaTime;
            }
        }
    }

    /// <summary>
    /// Maps slots 0, 1, 2, 3, 4 to 0, -1, 1, -2, 2, alternating sides outward from the centre.
    /// </summary>
    private int GetGapCount(int index)
    {
        index++;
        var a = index / 2;
        if (index % 2 == 0)
        {
            a = -a;
        }
        return a;
    }
}
