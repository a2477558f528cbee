/*
 * Fires when the SkillCreated's OnTrigger reports a collider with a HarmAble in its parents that
 * belongs to another team. Firing is throttled to once per interval, measured on
 * CzfFixedUpdateManager.time. LoadConfig must run first to set the interval. MyStart resets the
 * throttle and subscribes, and MyStop unsubscribes.
 */
using PrideNor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Trigger1036 : TriggerBase
{
    public float interval;
    public SkillCreated sc;
    /// <summary>
    /// Starting at negative infinity makes time minus lastTriggerTime infinite, so the first
    /// qualifying contact always passes the interval test.
    /// </summary>
    private float lastTriggerTime = float.NegativeInfinity;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string str = HashtableTool.GetVal<string>(config, "triggernumber");
        string[] strs = str.Split('|');

        // The interval is the first '|' segment of "triggernumber". For example, "0.5|3" gives an
        // interval of 0.5.
        this.interval = Convert.ToSingle(strs[0]);
    }
    public override void MyStart()
    {
        base.MyStart();
        lastTriggerTime = float.NegativeInfinity;
        sc = sa.GetComponentInParent<SkillCreated>();
        if (sc != null)
        {
            sc.OnTrigger += MyTrigger;
        }
        else
        {
            SkillAffixManager skillAffixManager = sa.GetComponentInParent<SkillAffixManager>();
            if (skillAffixManager == null)
            {
                Debug.LogError("只能挂载在单位上1:" + sa.GetComponentInParent<SkillCreated>());
                Debug.LogError("只能挂载在单位上:" + TrasformTool.GetPath(sa.transform) + HashtableTool.ToJson(sa.info));
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (sc != null)
        {
            sc.OnTrigger -= MyTrigger;
        }
    }
    void MyTrigger(MyCollider2D collider)
    {
        HarmAble harmAble = collider.GetComponentInParent<HarmAble>();
        if (harmAble == null)
        {
            return;
        }
        RoleController rc;

        // Resolves the role behind the HarmAble. A role is used directly, and a SkillCreated
        // yields its owner. Any other owner type is logged and ignored.
        if (harmAble.owner is RoleController)
        {
            rc = (RoleController)(harmAble.owner);
        }
        else if (harmAble.owner is SkillCreated)
        {
            rc = ((SkillCreated)(harmAble.owner)).owner;
        }
        else
        {
            Debug.LogError("未知的可伤害目标" + collider.name);
            return;
        }

        // A null role, such as an ownerless SkillCreated, skips the team test and can still fire.
        if (rc != null)
        {
            if (rc.team == sc.GetTeam())
                return;
        }
        // Example: with an interval of 1 and a last firing at 5.0, a contact at 5.6 gives 0.6 < 1
        // and is ignored, while a contact at 6.0 fires. An interval of 0 or less throttles
        // nothing.
        if (CzfFixedUpdateManager.time - lastTriggerTime < interval)
        {
            return;
        }
        // The stamp is set before the switch, so an undefined target still starts a new interval.
        lastTriggerTime = CzfFixedUpdateManager.time;
        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(sc, sc.charge, sc.skillId, sc.owner));
                break;
            case 1:
                Trigger(new TAEventPara(harmAble, sc.charge, sc.skillId, sc.owner));
                break;
            case 2:
                Trigger(new TAEventPara(sc.owner, sc.charge, sc.skillId, sc.owner));
                break;
            case 3:
                // Target 3 sends the resolved role, which can be null when the HarmAble belongs to
                // an ownerless SkillCreated.
                Trigger(new TAEventPara(rc, sc.charge, sc.skillId, sc.owner));
                break;
            case 4:
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(sc.owner.team.otherTeam.GetAllRole().ToArray()), sc.charge, sc.skillId, sc.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
