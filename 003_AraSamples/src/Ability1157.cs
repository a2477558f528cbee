/*
 * Launches the owning servant along a gravity arc toward the last target of the triggering role,
 * then moves it on each fixed tick until the ability stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class Ability1157 : AbilityBase
{
    /// <summary>
    /// 压路机的飞行速度
    /// </summary>
    private float speed;
    private RoleController role;
    private SkillServant servant;
    private CzfCoroutine coroutine;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] s = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        // Only the first '|' field is used; it is the launch speed given to the arc solver.
        speed = Convert.ToSingle(s[0]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        servant = sa.GetComponentInParent<SkillServant>();
        // Targets that are not roles start no movement.
        if (para.target is RoleController)
        {
            role = para.target as RoleController;
            coroutine = servant.StartCzfTask(ServantMove());
        }
        
    }
    IEnumerator ServantMove()
    {
        float g = 15;
        Vector2 target = role.lastTarget;
        //求起始速度
        var speed0List = MathTool.ParabolicInitialVelocity(role.transform.position, target, g, speed);
        Vector2 speed0;
        // When the solver gives no solution, the servant leaves at speed 19, tilted 50 degrees
        // upward, to the right for a left team and to the left otherwise.
        if (speed0List == null || speed0List.Count == 0)
        {
            float speedTemp = 19;
            if (servant.GetTeam().left)
            {
                speed0 =  Quaternion.Euler(0, 0, 50) * Vector2.right * speedTemp;
            }
            else
            {
                speed0 =  Quaternion.Euler(0, 0, -50) * Vector2.left * speedTemp;
            }
        }
        else
        {
            speed0 = speed0List[0];
        }
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            // Velocity is updated before position on each tick, using gravity 15, the same value
            // given to the solver.
            speed0 += Vector2.down * g * CzfFixedUpdateManager.deltaTime;
            servant.transform.Translate(speed0 * CzfFixedUpdateManager.deltaTime);
        }

    }

    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            MonoBehaviourTool.StopCzfTask(servant, coroutine);
        }
       
    }
}
