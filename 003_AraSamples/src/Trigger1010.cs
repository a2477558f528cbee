/*
 * Fires when the SkillCreated unit above sa touches another SkillCreated that is on a different
 * team and whose tag list shares at least one entry with myTags. LoadConfig builds myTags, so it
 * must run before the first collision. MyStart subscribes MyTrigger to the unit's OnTrigger and
 * MyStop removes it. After the filters pass, target sends the event to this unit, the touched
 * unit, the owner, one enemy role or all enemy roles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
///<summary>
///非本方阵营加载并激活(可以设置标签)
///</summary>
public class Trigger1010 : TriggerBase
{
    /// <summary>
    /// 只接受哪种标签的触发器
    /// </summary>
    public List<string> myTags;

    SkillCreated sc;
    

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // Only the first '|' segment is used, split on commas. For example, 'fire,ice|5' gives
        // myTags ['fire','ice'], and a segment with no commas becomes a single tag.
        string[] str = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        string tagStr = System.Convert.ToString(str[0]);
        myTags = new List<string>(tagStr.Split(','));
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
                Debug.LogError("Trigger1010 只能挂载在单位上" + TrasformTool.GetPath(sa.transform));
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
        // This local hides the field, which remains the unit that owns the trigger. Below, this.sc
        // always means that own unit.
        SkillCreated sc = collider.GetComponentInParent<SkillCreated>();
        if(sc == null)
        {
            return;//不是技能或者道具
        }
        if(sc.GetTeam() == this.sc.GetTeam())
        {
            return;//不是本方阵营
        }
        // Matching is exact per comma-separated entry. myTags ['fire'] matches tag 'ice,fire' but
        // not 'fireball'.
        string tagStr = HashtableTool.GetVal<string>(sc.info, "tag");
        bool contain = false;
        foreach (string tag in myTags)
        {
            if (System.Array.IndexOf(tagStr.Split(','), tag) >= 0)
            {
                contain = true;
                break;
            }
        }
        if (!contain)
        {
            return;
        }


        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(this.sc, this.sc.charge, this.sc.skillId, this.sc.owner));
                break;
            case 1://触发器范围内第一个玩家或者道具
                // sc is the touched unit, while charge, skillId and owner still come from this
                // trigger's own unit.
                Trigger(new TAEventPara(sc, this.sc.charge, this.sc.skillId, this.sc.owner));
                break;
            case 2://自己
                Trigger(new TAEventPara(this.sc.owner, this.sc.charge, this.sc.skillId, this.sc.owner));
                break;
            case 3:
                Trigger(new TAEventPara(this.sc.owner.team.otherTeam.GetRole(), this.sc.charge, this.sc.skillId, this.sc.owner));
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
