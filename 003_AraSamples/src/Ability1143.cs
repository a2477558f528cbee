/*
 * Moves a summoned servant along a ballistic arc. Execute picks a target point: the position of
 * the role from the other team's GetRole when the owner's lastAutoTarget is set, otherwise the
 * owner's lastTarget. It then solves a launch velocity with GetSpeed and starts MyTask on the
 * servant. MyTask adds gravity each unfrozen fixed tick and moves the servant until MyStop ends
 * it. startCount makes every start of MyTask after the first zero the velocity, so later launches
 * fall from rest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using LitJson;
using WelviTor;
using PrideNor;
/// <summary>
/// 抛物线移动技能
/// </summary>
public class Ability1143 : AbilityBase
{
    //移动速度
    private float shotSpeed;

    private CzfCoroutine coro;
    private SkillServant servant;

    private Vector3 shotTargetPos;
    private Vector3 selfStartPos;
    private Vector2 shotArm;
    private float g;
    private int startCount;
    public Ability1143()
        : base()
    {
       
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // The format is "speed|g", for example "20|10"; missing fields default to 20 and 10.
        string[] arr = HashtableTool.GetVal<System.String>(config, "abilitynumber").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        if(arr.Length >= 1)
        {
            shotSpeed = System.Convert.ToSingle(arr[0]);
        }
        else
        {
            shotSpeed = 20f;
        }
        if (arr.Length >= 2)
        {
            g = System.Convert.ToSingle(arr[1]);
        }
        else
        {
            g = 10f;
        }
    }
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null)
        {
            //召唤物出现层级过高可能会被其他层级的删掉，只能找召唤者脚本做判断
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null)
            {
                Debug.LogError("Ability1143 只能挂载在召唤物上:" + TrasformTool.GetPath(sa.transform));
            }
        }
        else
        {
            if(servant.owner.lastAutoTarget)
            {
                shotTargetPos = servant.owner.team.otherTeam.GetRole().transform.position;
            }
            else
            {
                shotTargetPos = servant.owner.lastTarget;
            }
            //计算角度以及方向
            selfStartPos = servant.transform.position;

            // The Vector3 positions are converted to Vector2, so the arc is solved in x and y
            // only.
            shotArm = GetSpeed(selfStartPos, shotTargetPos, g, shotSpeed);
            coro = MonoBehaviourTool.StartCzfTask(servant, MyTask);
            servant.AddAction(coro);
        }
    }
    private  IEnumerator MyTask()
    {
        startCount++;
        // A second or later start replaces the velocity Execute just solved with zero, and the
        // counter is set back to 1 so the next start will exceed 1 again.
        if(startCount > 1)
        {
            shotArm = Vector3.zero;
            startCount = 1;
        }
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            if(servant.status.IsFrozen())
            {
                continue;
            }
            // With g 10 and deltaTime 0.02, the vertical velocity drops by 0.2 each tick.
            shotArm += Vector2.down * g * CzfFixedUpdateManager.deltaTime;
            // World space is used, so the servant's rotation does not bend the path.
            servant.transform.Translate(shotArm * CzfFixedUpdateManager.deltaTime, Space.World);
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if(servant != null)
        {
            MonoBehaviourTool.StopCzfTask(servant, coro);
        }

    }
    /// <summary>
    /// A non-positive speed returns zero at once. Otherwise, while ParabolicInitialVelocity returns
    /// no solution, the speed is raised by 3 and the solve retried: for a target out of reach at
    /// 20, it tries 23, 26 and so on.
    /// </summary>
    public Vector2 GetSpeed(Vector2 startPos, Vector2 endPos, float g, float speed)
    {
        if(speed <= 0)
        {
            return Vector2.zero;
        }
        List<Vector2> vec2List = null;
        while (vec2List == null || vec2List.Count == 0)
        {
            vec2List = MathTool.ParabolicInitialVelocity(startPos, endPos, g, speed);
            speed += 3;
        }
        // Whichever solution the list holds first is used.
        return vec2List[0];
    }
}
