/*
 * Fires when the SkillCreated above sa touches an enemy summon tagged 'sportive' (any enemy summon
 * when ignoreTag is set) or, failing that, an enemy arrow. LoadConfig reads ignoreTag, MyStart
 * subscribes MyTrigger to the unit's OnTrigger, and MyStop unsubscribes it. The touched summon or
 * arrow becomes the local sc. target chooses which unit or role receives the event, always
 * carrying this unit's charge, skillId and owner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 自身碰到玩家或者道具
/// </summary>
public class Trigger1011 : TriggerBase
{
    //是否忽略道具直接认为是玩家触发
    bool ignoreTag;
    SkillCreated sc;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] str = HashtableTool.GetVal<string>(config, "triggernumber").Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
        // ignoreTag is the next element of the split triggernumber, defaulting to false. Blank
        // segments are removed first.
        str.GetNextElement(out ignoreTag, false);
    }

    public override void MyStart()
    {
        base.MyStart();
        sc = sa.GetComponentInParent<SkillCreated>();
        if (sc != null)
        {
            sc.OnTrigger += MyTrigger;
        }
        else
        {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null)
            {
                Debug.LogError("Trigger1011 只能挂载在单位上" + TrasformTool.GetPath(sa.transform));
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
        // This local collects the touched unit. The trigger's own unit is reached through this.sc.
        SkillCreated sc = null;
        SkillServant ss = collider.GetComponentInParent<SkillServant>();
        if(ss != null && ss.GetTeam() != this.sc.owner.team)
        {
            // Contains is a substring test on the whole tag string, so any tag text that includes
            // 'sportive' passes, not only an exact entry.
            if (ignoreTag || HashtableTool.GetVal<string>(ss.info, "tag").Contains("sportive"))
            {
                sc = ss;
            }
        }
        // The arrow lookup runs only when no qualifying summon was found. If both sit above the
        // collider, the summon wins.
        if(sc == null)
        {
            SkillArrow arrow = collider.GetComponentInParent<SkillArrow>();
            if (arrow != null && arrow.owner.team != this.sc.owner.team)
            {
                sc = arrow;
            }
        }
        
        if(sc == null)
        {
            return;
        }

        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(this.sc, this.sc.charge, this.sc.skillId, this.sc.owner));
                break;
            case 1://触发器范围内第一个玩家或者道具
                Trigger(new TAEventPara(sc, this.sc.charge, this.sc.skillId, this.sc.owner));
                break;
            case 2://自己
                Trigger(new TAEventPara(this.sc.owner, this.sc.charge, this.sc.skillId, this.sc.owner));
                break;
            case 3://当前碰到的玩家
                // sc.owner is the role that owns the touched summon or arrow.
                Trigger(new TAEventPara(sc.owner, this.sc.charge, this.sc.skillId, this.sc.owner));
                break;
            case 4://敌方全体
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(this.sc.owner.team.otherTeam.GetAllRole().ToArray()), this.sc.charge, this.sc.skillId, this.sc.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
