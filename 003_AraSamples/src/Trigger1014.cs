/*
 * Fires after a role from the summon owner's own team has stayed inside the summon's range for
 * interval of unfrozen time. Each OnTrigger collision starts a separate timed task on
 * FightController.current. The task re-checks the role every fixed step and ends early if the role
 * leaves range. MyStart subscribes the collision handler and MyStop unsubscribes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
///<summary>
///玩家触发器范围计时器 召唤物的范围覆盖的一瞬间开始计时；玩家离开范围则计时器结束
///</summary>
public class Trigger1014 : TriggerBase
{
    //触发时间间隔
    public float interval;
    SkillServant servant;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] str = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        // interval comes from the first '|' segment of triggernumber, in the same units as
        // CzfFixedUpdateManager.deltaTime.
        interval = System.Convert.ToSingle(str[0]);
    }
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null)
        {
            servant.OnTrigger += MyTrigger;
        }
        else
        {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null)
            {
                Debug.LogError("Trigger1014 只能挂载在召唤物上");
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            servant.OnTrigger -= MyTrigger;
        }

    }

    void MyTrigger(MyCollider2D collider)
    {
        // Every collision call starts a new task, so repeated entries by one role can run timers
        // side by side.
        MonoBehaviourTool.StartCzfTask(FightController.current, MyTriggerTask(collider, interval));
    }
    IEnumerator MyTriggerTask(MyCollider2D collider, float time)
    {
        RoleController role = collider.GetComponentInParent<RoleController>();
        if (role == null)
        {
            yield break;//不是玩家
        }
        // Only roles on the owner's own team are timed. Colliders without a RoleController parent
        // end the task at once.
        if (role.team != servant.owner.team)
        {
            yield break;
        }

        float time0 = 0;
        // The loop runs until the accumulated time exceeds interval, so even an interval of 0
        // waits one step. Example: interval 0.1 with deltaTime 0.03 gives sums 0.03, 0.06, 0.09,
        // 0.12, so it fires after four unfrozen steps.
        while (time0 <= time)
        {
            yield return CzfFixedUpdateManager.wait;
            //玩家离开范围则计时器结束
            if (!servant.CheckInRange(role))
            {
                yield break;
            }
            //召唤物中断则无法结算
            if (servant.status.IsFrozen() == false)
            {
                time0 += CzfFixedUpdateManager.deltaTime;
            }
        }
        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(servant, servant.charge, servant.skillId, servant.owner));
                break;
            case 1://触发器范围内第一个玩家或者道具
                // role is the one that completed the timed stay in range.
                Trigger(new TAEventPara(role, servant.charge, servant.skillId, servant.owner));
                break;
            case 2://自己
                Trigger(new TAEventPara(servant.owner, servant.charge, servant.skillId, servant.owner));
                break;
            case 3://敌方
                Trigger(new TAEventPara(servant.owner.team.otherTeam.GetRole(), servant.charge, servant.skillId, servant.owner));
                break;
            case 4://敌方全体
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(servant.owner.team.otherTeam.GetAllRole().ToArray()), servant.charge, servant.skillId, servant.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
