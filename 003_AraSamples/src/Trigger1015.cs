/*
 * Fires a set time after a skill above sa finishes being used. MyStart subscribes MyTrigger to the
 * skill's OnAfterUse, and MyStop unsubscribes it. Each use launches a timed task on
 * FightController.current with that use's role, charge and skillId. After the wait, target chooses
 * the user, one enemy, all enemies, all allies or an aim-dependent enemy; targets 0 and 1 only
 * log.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 玩家释放技能结束触发器
/// </summary>
public class Trigger1015 : TriggerBase
{
    //触发时间间隔
    public float interval;
    Skill skill;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] str = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        // interval is read from the first '|' segment of triggernumber.
        interval = System.Convert.ToSingle(str[0]);
    }
    public override void MyStart()
    {
        base.MyStart();
        skill = sa.GetComponentInParent<Skill>();
        if (skill != null)
        {
            // Removing before adding keeps a single subscription if MyStart runs more than once.
            skill.OnAfterUse -= MyTrigger;
            skill.OnAfterUse += MyTrigger;
        }
        else
        {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null)
            {
                Debug.LogError("Trigger1015 只能挂载在技能上"+ TrasformTool.GetPath(sa.transform));
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (skill != null)
        {
            skill.OnAfterUse -= MyTrigger;
        }
    }

    void MyTrigger(RoleController role,float charge,int skillId)
    {
        // The values from this use are captured now, so overlapping uses each fire with their own
        // charge and skillId.
        MonoBehaviourTool.StartCzfTask(FightController.current, MyTriggerTask(role, interval, charge, skillId));
    }
    IEnumerator MyTriggerTask(RoleController role,float time,float charge, int skillId)
    {
        float time0 = 0;
        // Counts fixed steps until the total passes time, so an interval of 0 still lets one step
        // elapse. There is no range or freeze check. Example: time 0.1 with deltaTime 0.03 fires
        // after four steps.
        while (time0 <= time)
        {
            yield return CzfFixedUpdateManager.wait;
            time0 += CzfFixedUpdateManager.deltaTime;
        }
        switch (target)
        {
            case 0:
                Debug.LogError("没有目标0");
                break;
            case 1:
                Debug.LogError("没有目标1");
                break;
            case 2://自己
                Trigger(new TAEventPara(role, charge, skillId, role));
                break;
            case 3://敌方
                Trigger(new TAEventPara(role.team.otherTeam.GetRole(), charge, skillId, role));
                break;
            case 4://敌方全体
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(role.team.otherTeam.GetAllRole().ToArray()), charge, skillId, role));
                break;
            case 5://我方全体
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(role.team.GetAllRole().ToArray()), charge, skillId, role));
                break;
            case 6:
                // If the user's last target was auto-aimed, the enemy from GetRole is used.
                // Otherwise the result of GetNearTarget around the user's position, with argument
                // 4, is used.
                if (role.lastAutoTarget)
                {
                    //当前为自动瞄准目标
                    Trigger(new TAEventPara(role.team.otherTeam.GetRole(), charge, skillId, role));
                }
                else
                {
                    Trigger(new TAEventPara(role.team.otherTeam.GetNearTarget(role.transform.position, 4), charge, skillId, role));
                }
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
