/*
 * Fires once for each start of the parent SkillCreated, after a delay read from the first '|'
 * field of triggernumber. The delay runs as a task on FightController.current and counts only
 * fixed steps in which the SkillCreated is not frozen. The target type then picks the event data,
 * and it has an extra case for the owner's own team.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 法术创建x秒后
/// </summary>
public class Trigger1002 : TriggerBase
{


    public float interval;

    SkillCreated sc;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] waitTime = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        interval = Convert.ToSingle(waitTime[0]);
    }

    public override void MyStart()
    {
        base.MyStart();
        // Outside a SkillCreated nothing is subscribed; the error is logged only when the trigger
        // is not under SkillAffixManager.
        sc = sa.GetComponentInParent<SkillCreated>();
        if (sc != null)
        {
            sc.OnMyStart += MyTrigger;
        }
        else
        {
            var mana = sa.GetComponentInParent<SkillAffixManager>();
            if (mana == null)
            {
                Debug.LogError("Trigger1002 只能挂载在箭矢和召唤物上" + TrasformTool.GetPath(sa.transform) + HashtableTool.ToJson(sa.info));
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (sc != null)
        {
            sc.OnMyStart -= MyTrigger;
        }
    }

    void MyTrigger(SkillCreated t)
    {
        // Each start gets its own task, so several starts produce several independent delays.
        MonoBehaviourTool.StartCzfTask(FightController.current, MyTriggerTask(t, interval));
    }

    IEnumerator MyTriggerTask(SkillCreated t, float time)
    {
        float time0 = 0;
        // For example, interval 2 with 0.5 s frozen fires after about 2.5 s, and interval 0 fires
        // without waiting a step.
        while (time0 < time)
        {
            yield return CzfFixedUpdateManager.wait;
            // The frozen state, charge, skillId and owner come from sc, found in MyStart; t
            // supplies the target for the 无 case and the team cases.
            if (!sc.status.IsFrozen())
            {
                time0 += CzfFixedUpdateManager.deltaTime;
            }
        }
        switch (target)
        {
            case TargetType.无:
                // With no target type, the event carries the SkillCreated itself.
                Trigger(new TAEventPara(t, sc.charge, sc.skillId, sc.owner));
                break;
            case TargetType.法术:
                Debug.LogError("Trigger1001 没有目标1");
                break;
            case TargetType.自身:
                Trigger(new TAEventPara(t.owner, sc.charge, sc.skillId, sc.owner));
                break;
            case TargetType.敌人英雄:
                Trigger(new TAEventPara(t.owner.team.otherTeam.GetRole(), sc.charge, sc.skillId, sc.owner));
                break;
            case TargetType.敌人英雄们:
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(t.owner.team.otherTeam.GetAllRole().ToArray()), sc.charge, sc.skillId, sc.owner));
                break;
            case TargetType.自身队友们:
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(t.owner.team.GetAllRole().ToArray()), sc.charge, sc.skillId, sc.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
