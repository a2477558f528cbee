/*
 * Gives a summoned servant a periodic ranged attack. Execute finds the parent SkillServant and its
 * Spine animation and restarts MyTask there. MyTask adds up tick time and, once rate has passed
 * and the fight's startCountdown is above 3.5, fires an arrow from the servant at the first living
 * enemy standing on its team's down position. MyStop halts the task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Ability1134 : AbilityBase
{
    public float rate;
    public string arrowId;

    SkillServant servant;
    public SkeletonAnimation animation;
    CzfCoroutine coro;


    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // abilitynumber holds 'rate|arrowId'; both fields are required, so a string with no
        // separator throws on index 1.
        string[] abilityNumber = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        rate = Convert.ToSingle(abilityNumber[0]);
        arrowId = Convert.ToString(abilityNumber[1]);
    }


    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null)
        {
            animation = servant.GetComponentInChildren<SkeletonAnimation>();
            servant.StopCzfTask(coro);
            coro = MonoBehaviourTool.StartCzfTask(servant, MyTask());
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            servant.StopCzfTask(coro);
        }
    }


    IEnumerator MyTask()
    {
        float time = 0f;
        bool isLeft = false;
       // time is reset only after a shot, so while no target qualifies it keeps growing and the
       // first tick that finds a target fires at once.
       while(true)
        {
            bool isAttack = false;
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            if (time>rate && FightController.current.startCountdown>3.5f)
            {
                foreach(var role in servant.GetTeam().otherTeam.roles)
                {
                    var ro = role.Value;
                    if (ro.roleTrans.now == ro.team.down)
                    {
                        if (ro.death) continue; 
                        isAttack = true;
                        isLeft = ro.left;
                        break;
                    }
                }

                if (isAttack)
                {
                    var arrow = SkillArrowManager.current.GetArrow(arrowId, servant.charge, servant.skillId, servant.owner);
                    // The third Init argument depends on the target's left flag: (-5,-3.5) for a
                    // left role and (5,-3.5) otherwise.
                    if (isLeft)
                    {
                        arrow.Init(servant.GetTeam().GetRole(), servant.transform.position, new Vector2(-5,-3.5f));
                    }
                    else
                    {
                        arrow.Init(servant.GetTeam().GetRole(), servant.transform.position, new Vector2(5, -3.5f));
                    }
                   
                    arrow.MyStart(arrow.owner);
                    // The non-looping attack animation is played on track 0 after the arrow is
                    // launched.
                    animation.AnimationState.SetAnimation(0, "attack", false);
                    time = 0f;
                }
            }
        }
    }
}
