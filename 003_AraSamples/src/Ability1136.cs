/*
 * Fires count1 volleys of count2 arrows from a role, and each volley fans out before it launches.
 * Execute finds the RoleController above the target and starts MyTask on FightController. MyTask
 * aims from the role's last arrow position to its last target, either straight or with a parabolic
 * launch velocity. It spawns each volley hidden, spreads the arrows sideways and by angle over
 * splitTime, launches them, then waits rate seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Ability1136 : AbilityBase
{
    public int count1;
    public int count2;
    public float rate;
    public float angle;
    public string arrowId;
    public int attackType;//0.直线 1.抛物线
    public float shake;//随机偏移


    RoleController role;
    public float splitTime = 0.1f;//分裂时间
    public float gap = 0.5f;//距离情况
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // Fields 0 to 6 are required in the order count1, rate, arrowId, count2, angle, gap,
        // splitTime; attackType and shake are read only when present and otherwise keep their
        // current values.
        string[] abilityNumber = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        count1 = Convert.ToInt32(abilityNumber[0]);
        rate = Convert.ToSingle(abilityNumber[1]);
        arrowId = Convert.ToString(abilityNumber[2]);
        count2 = Convert.ToInt32(abilityNumber[3]);
        angle = Convert.ToSingle(abilityNumber[4]);
        gap = Convert.ToSingle(abilityNumber[5]);
        splitTime = Convert.ToSingle(abilityNumber[6]);
        if (abilityNumber.Length> 7)
        {
            attackType = Convert.ToInt32(abilityNumber[7]);
        }
        if (abilityNumber.Length > 8)
        {
            shake = Convert.ToSingle(abilityNumber[8]);
        }
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        role = para.target.GetComponentInParent<RoleController>();
        if (role == null)
        {
            Debug.LogError("目标错误" );
            return;
        }
        MonoBehaviourTool.StartCzfTask(FightController.current, MyTask(para.charge,para.skillId));
    }

    internal IEnumerator MyTask(float charge,int skillId)
    {
        // The seed is the whole part of the fixed-update time, so two runs started at the same
        // whole second produce the same shake offsets.
        System.Random rand = new System.Random(Convert.ToInt32(CzfFixedUpdateManager.time));

        List<SkillArrow> arrowsGroup = new List<SkillArrow>();

        Vector3 lastArrowPos = role.lastArrowPos;
        Vector3 lastTarget = role.lastTarget;


        Vector3 targetDir = lastTarget - lastArrowPos;


        //角度
        float _angle;
        if (attackType == 0)
        {
            _angle = VectorTool.GetAngle(Vector2.right, (Vector2)targetDir);
        }
        else
        {
            // When the parabolic solver returns null, the aim falls back to the straight-line
            // direction.
            var lt = MathTool.ParabolicInitialVelocity(lastArrowPos, lastTarget, -GamePara.gravity, GamePara.arrowSpeed);
            if (lt != null)
            {
                var tar = lt[0];
                var v = Vector2.right;
                _angle = VectorTool.GetAngle(v, tar);
            }
            else
            {
                _angle = VectorTool.GetAngle(Vector2.right, (Vector2)targetDir);
            }
        }

        Quaternion rotation = Quaternion.Euler(0, 0, -_angle);


        for (int k = 0; k < count1; k++)
        {
            lastArrowPos = role.arrowPos.position;

            List<Vector3> lMove = new List<Vector3>();
            List<Quaternion> lRotation = new List<Quaternion>();
            List<SkillArrow> arrowCreated = new List<SkillArrow>();
            // Every arrow of every volley joins the single arrowsGroup list created for this task.
            for (int i = 0; i < count2; i++)
            {
                SkillArrow a = SkillArrowManager.current.GetArrow(arrowId, charge, skillId, role);
                a.Init(role, lastArrowPos, lastTarget);
                a.arrowsGroup = arrowsGroup;
                a.arrowsGroup.Add(a);
                a.gameObject.SetActive(false);
                arrowCreated.Add(a);
            }

            float time = 0;
            float posAdd = 0;

            // An odd count2 shifts every arrow by half a gap. GetGapCount gives 0, 1, -1, ..., so
            // with count2 = 3 and gap = 0.5 the sideways offsets are 0.25, 0.75 and -0.25 before
            // shake.
            if(count2 %2 ==1)
            {
                posAdd = gap / 2;
            }

            for(int i = 0; i< count2; i++)
            {
                int gapCount = GetGapCount(i);
                // The shake term rand.Next(-1000, 1000) * shake / 1000 lies in [-shake, shake).
                lMove.Add(lastArrowPos + rotation * Vector3.up * (gapCount * gap + posAdd + ((float)rand.Next(-1000, 1000) * shake / 1000)));
                // Each arrow's final roll is the base angle plus gapCount * angle / count2; with
                // angle = 30 and count2 = 3 that is 0, +10 and -10 degrees.
                lRotation.Add( QuaternionTool.SetZ(rotation, rotation.eulerAngles.z + gapCount * angle / count2));
            }

            for(int i=0;i< arrowCreated.Count; i++)
            {
                var a = arrowCreated[i];
                if (a != null && a.gameObject != null)
                {
                    arrowCreated[i].transform.rotation = rotation;
                    arrowCreated[i].gameObject.SetActive(true);
                }
            }

            time = 0;
            // Unity's Lerp clamps t at 1, so on the tick where time passes splitTime each arrow
            // lands exactly on its fanned pose.
            while (time <= splitTime)
            {
                yield return CzfFixedUpdateManager.wait;
                time += CzfFixedUpdateManager.deltaTime;
                for (int i = 0; i < arrowCreated.Count; i++)
                {
                    if (arrowCreated[i] != null && arrowCreated[i].gameObject != null)
                    {
                        arrowCreated[i].transform.rotation = Quaternion.Lerp(rotation, lRotation[i], time / splitTime);
                        arrowCreated[i].transform.position = Vector3.Lerp(lastArrowPos, lMove[i], time / splitTime);
                    }
                }
            }

            for (int i = 0; i < arrowCreated.Count; i++)
            {
                var a = arrowCreated[i];
                if (a != null && a.gameObject != null)
                {
                    // OnAttackArrow listeners receive each arrow before MyStart launches it.
                    if (a.owner.OnAttackArrow != null)
                    {

                        a.owner.OnAttackArrow.Invoke(a);
                    }
                    a.MyStart(a.owner, false);
                }
            }

            time = 0;
            while (time < rate)
            {
                yield return CzfFixedUpdateManager.wait;
                time += CzfFixedUpdateManager.deltaTime;
            }

        }
    }

    /// <summary>
    /// Maps index 0, 1, 2, 3, 4 to 0, 1, -1, 2, -2: index + 1 is halved, and negated when odd, so
    /// arrows alternate on either side of the centre.
    /// </summary>
    int GetGapCount(int index)
    {
        index += 1;
        int x = index / 2;
        if (index % 2 == 1)
        {
            x = -x;
        }
        return x;
    }
}
