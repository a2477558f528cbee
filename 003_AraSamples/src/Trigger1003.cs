/*
 * Fires after a delay once the parent SkillCreated raises OnMyDestroy. MyStart subscribes and
 * captures the delegate arrays from GetBindMethod and GetBindMethods. Each destroy starts a task
 * on FightController.current that holds its own copy of those arrays and of the destroying role,
 * so the task still fires after MyStop clears the fields. The delay counts only unfrozen fixed
 * steps. The event then goes to the captured delegates through this class's own Trigger and
 * TriggerGroup overloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 法术生命周期结束时
/// </summary>
public class Trigger1003 : TriggerBase
{
 

    public float interval;

    SkillCreated sc;
    Delegate[] startBindDelegate;
    Delegate[] startBindDelegates;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] waitTime = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        interval = Convert.ToSingle(waitTime[0]);
    }

    public override void MyStart()
    {
        base.MyStart();
        sc = sa.GetComponentInParent<SkillCreated>();
        if (sc != null)
        {
            // Removing before adding keeps a single subscription if MyStart runs twice.
            sc.OnMyDestroy -= MyTrigger;
            sc.OnMyDestroy += MyTrigger;
            startBindDelegate = null;
            startBindDelegates = null;
            startBindDelegate = GetBindMethod();
            startBindDelegates = GetBindMethods();
        }
        else
        {
            var mana = sa.GetComponentInParent<SkillAffixManager>();
            if (mana == null)
            {
                Debug.LogError("Trigger1003 只能挂载在箭矢和召唤物上");
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (sc != null)
        {
            sc.OnMyDestroy -= MyTrigger;
            startBindDelegate = null;
            startBindDelegates = null;
        }
    }

    void MyTrigger(SkillCreated t, RoleController fromRole)
    {
        // No task is scheduled when FightController.current or its GameObject is missing, so the
        // trigger is dropped.
        if (FightController.current != null && FightController.current.gameObject != null)
            MonoBehaviourTool.StartCzfTask(FightController.current, MyTriggerTask(t, interval, fromRole, startBindDelegate, startBindDelegates));
    }
    protected void Trigger(TAEventPara data, Delegate[] startBindDelegate)
    {
        // Each captured delegate is invoked by reflection with the single event argument; null
        // arrays and null entries are skipped.
        if (startBindDelegate != null)
            foreach (Delegate dele in startBindDelegate)
            {
                if (dele != null)
                    dele.DynamicInvoke(data);
            }
    }
    protected void TriggerGroup(List<TAEventPara> datas, Delegate[] startBindDelegates)
    {
        if (startBindDelegates != null)
            foreach (Delegate dele in startBindDelegates)
            {
                if (dele != null)
                    dele.DynamicInvoke(datas);
            }
    }

    IEnumerator MyTriggerTask(SkillCreated t, float time, RoleController fromRole, Delegate[] startBindDelegate,
        Delegate[] startBindDelegates)
    {
        float time0 = 0;
        // The <= test always waits at least one fixed step. Interval 0 fires on the first step,
        // and interval 1 fires once more than 1 s of unfrozen time has passed.
        while (time0 <= time)
        {
            yield return CzfFixedUpdateManager.wait;
            if (!sc.status.IsFrozen())
            {
                time0 += CzfFixedUpdateManager.deltaTime;
            }
        }
        switch (target)
        {
            case TargetType.无:
                // The event data here is read from t, while the frozen check above uses sc.
                Trigger(new TAEventPara(t, t.charge, t.skillId, t.owner), startBindDelegate);
                break;
            case TargetType.法术:
                // The 法术 case targets the role passed with the destroy event and does nothing when
                // that role is null.
                if (fromRole != null)
                    Trigger(new TAEventPara(fromRole, t.charge, t.skillId, t.owner), startBindDelegate);
                break;
            case TargetType.自身:
                Trigger(new TAEventPara(t.owner, t.charge, t.skillId, t.owner), startBindDelegate);
                break;
            case TargetType.敌人英雄:
                Trigger(new TAEventPara(t.owner.team.otherTeam.GetRole(), t.charge, t.skillId, t.owner), startBindDelegate);
                break;
            case TargetType.敌人英雄们:
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(t.owner.team.otherTeam.GetAllRole().ToArray()), t.charge, t.skillId, t.owner), startBindDelegates);
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
        startBindDelegate = null;
    }
}
