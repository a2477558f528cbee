/*
 * Fires count1 salvos of count2 arrows each, aimed along the role's last shot direction. Execute
 * finds the RoleController above the target and starts MyTask on FightController. Each salvo
 * creates hidden arrows at the last arrow position, spreads them over splitTime into a line across
 * the aim with fanned rotations, then launches them one at a time in shotIndex order, shotGap
 * apart. It waits rate seconds before the next salvo, and all salvos share one arrowsGroup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ability1083 : AbilityBase
{
    public int count1;

    public int count2;

    public float rate;

    public float angle;

    public string arrowId;

    public int[] shotIndex;

    public float shotGap;

    private RoleController role;

    public float splitTime = 0.1f;

    public float gap = 0.5f;

    public Ability1083()
    {
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // The abilitynumber items, in order, are count1, rate, arrowId, count2, angle, gap and
        // splitTime, then an optional shotIndex (comma-separated, 1-based) and an optional
        // shotGap.
        string[] par = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[]{'|'});
        this.count1 = Convert.ToInt32(par[0]);
        this.rate = Convert.ToSingle(par[1]);
        this.arrowId = Convert.ToString(par[2]);
        this.count2 = Convert.ToInt32(par[3]);
        this.angle = Convert.ToSingle(par[4]);
        this.gap = Convert.ToSingle(par[5]);
        this.splitTime = Convert.ToSingle(par[6]);
        if (par.Length > 7)
        {
            this.shotIndex = ZMethodTool.Split<int>(par[7], ',');
        }
        else
        {
            // The default firing order is 1..count2, which is creation order; for example, count2
            // 3 gives {1,2,3}.
            this.shotIndex = new int[this.count2];
            for (int i = 0; i < this.count2; i++)
            {
                this.shotIndex[i] = i + 1;
            }
        }
        if (par.Length > 8)
        {
            this.shotGap = Convert.ToSingle(par[8]);
        }
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        this.role = para.target.GetComponentInParent<RoleController>();
        if (this.role == null)
        {
            Debug.LogError("目标错误");
            return;
        }
        MonoBehaviourTool.StartCzfTask(FightController.current, this.MyTask(para.charge, para.skillId), null);
    }

    internal IEnumerator MyTask(float charge, int skillId)
    {
        List<SkillArrow> arrowsGroup = new List<SkillArrow>();
        Vector3 lastArrowPos = this.role.lastArrowPos;
        Vector3 lastTarget = this.role.lastTarget;
        Vector2 v = lastTarget - lastArrowPos;
        // This is the angle from the x axis to the shot vector; the salvo rotation uses its
        // negative about z.
        float _angle = VectorTool.GetAngle(Vector2.right, v);
        int sii = 0;
        Quaternion rotation = Quaternion.Euler(0f, 0f, -_angle);
        for (int ii = 0; ii < this.count1; ii++)
        {
            List<Vector3> lMove = new List<Vector3>();
            List<Quaternion> lRotation = new List<Quaternion>();
            List<SkillArrow> arrowCreated = new List<SkillArrow>();
            for (int a = 0; a < this.count2; a++)
            {
                SkillArrow arrow = SkillArrowManager.current.GetArrow(this.arrowId, charge, skillId, this.role);
                arrow.Init(this.role, lastArrowPos, lastTarget);
                arrow.arrowsGroup = arrowsGroup;
                arrow.arrowsGroup.Add(arrow);
                arrow.gameObject.SetActive(false);
                arrowCreated.Add(arrow);
            }
            float time = 0f;
            float posAdd = 0f;
            // For an even count, the half-gap offset centres the line on the launch point.
            if (this.count2 % 2 == 0)
            {
                posAdd = this.gap / 2f;
            }
            for (int i = 0; i < this.count2; i++)
            {
                int index = this.GetGapCount(i, this.count2);
                // Each slot is offset along the rotated up axis. With count2 4 and gap 0.5,
                // indices 1, 0, -1, -2 plus 0.25 give offsets 0.75, 0.25, -0.25 and -0.75.
                lMove.Add(lastArrowPos + rotation * Vector3.up * ((float)index * this.gap + posAdd));
                // The rotation fans by index * angle / count2 degrees on z; count2 4 with angle 40
                // turns the slots by 10, 0, -10 and -20 degrees.
                lRotation.Add(QuaternionTool.SetZ(rotation, rotation.eulerAngles.z + (float)index * this.angle / (float)this.count2));
            }
            time = 0f;
            while (time <= this.splitTime)
            {
                yield return CzfFixedUpdateManager.wait;
                time += CzfFixedUpdateManager.deltaTime;
                for (int j = 0; j < arrowCreated.Count; j++)
                {
                    if (!(arrowCreated[j] == null) && !(arrowCreated[j].gameObject == null))
                    {
                        // The lerp factor time/splitTime goes past 1 on the last step, but Lerp
                        // clamps it, so the arrows settle exactly at their slots.
                        arrowCreated[j].transform.rotation = Quaternion.Lerp(rotation, lRotation[j], time / this.splitTime);
                        arrowCreated[j].transform.position = Vector3.Lerp(lastArrowPos, lMove[j], time / this.splitTime);
                    }
                }
            }
            for (int k = 0; k < arrowCreated.Count; k++)
            {
                // sii carries across salvos and wraps at shotIndex.Length, so the order list keeps
                // cycling instead of restarting for each salvo.
                SkillArrow arrow2 = arrowCreated[this.shotIndex[sii] - 1];
                if (!(arrow2 == null) && !(arrow2.gameObject == null))
                {
                    arrow2.gameObject.SetActive(true);
                    if (arrow2.owner.OnAttackArrow != null)
                    {
                        arrow2.owner.OnAttackArrow(arrow2);
                    }
                    arrow2.MyStart(arrow2.owner, false);
                }
                sii++;
                if (sii >= this.shotIndex.Length)
                {
                    sii = 0;
                }
                time = 0f;
                while (time < this.shotGap)
                {
                    yield return CzfFixedUpdateManager.wait;
                    time += CzfFixedUpdateManager.deltaTime;
                }
            }
            time = 0f;
            while (time < this.rate)
            {
                yield return CzfFixedUpdateManager.wait;
                time += CzfFixedUpdateManager.deltaTime;
            }
        }
    }

    /// <summary>
    /// Maps slot i of maxCount to a signed index centred on zero; for example, maxCount 3 gives 1,
    /// 0, -1 for i 0..2, and maxCount 4 gives 1, 0, -1, -2.
    /// </summary>
    private int GetGapCount(int index, int maxCount)
    {
        index++;
        return (maxCount + 1) / 2 - index;
    }
}
