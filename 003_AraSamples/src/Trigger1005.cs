/*
 * Fires when the parent SkillCreated collides with an enemy SkillCreated whose "tag" field shares
 * at least one entry with the list read from triggernumber. LoadConfig fills excludeTags from the
 * first '|' field, split by ','. MyTrigger filters by team and tag and then builds event data from
 * the target type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 法术创建或召唤物生成后，每碰撞一个带有指定Tag的敌方单位
/// </summary>
public class Trigger1005 : TriggerBase
{
    List<string> excludeTags = new List<string>();

    public SkillCreated servant;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] excludeTag = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        if (excludeTag != null && excludeTag.Length > 0)
        {
            // For example, triggernumber "a,b|x" gives [a, b], while an empty string gives a list
            // holding only the empty string.
            excludeTags = new List<string>(excludeTag[0].Split(','));
        }
    }

    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillCreated>();
        if (servant != null)
        {
            // Removing before adding keeps a single subscription if MyStart runs twice.
            servant.OnTrigger -= MyTrigger;
            servant.OnTrigger += MyTrigger;
        }
        else
        {
            var mana = sa.GetComponentInParent<SkillAffixManager>();
            if (mana == null)
            {
                Debug.LogError("Trigger1005 只能挂载在单位上:" + TrasformTool.GetPath(sa.transform));
                return;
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
        // Only a SkillCreated on the collider's own object counts; same-team and ownerless units
        // are skipped.
        SkillCreated other = collider.GetComponent<SkillCreated>();
        if (other == null || other.owner == null || servant.owner == null || other.owner.team == servant.owner.team)
        {
            return;
        }
        bool isBreak = false;
        string tags = HashtableTool.GetVal<string>(other.info, "tag");
        string[] tagCollects = tags.Split(',');
        for (int i = 0; i < tagCollects.Length; i++)
        {
            if (excludeTags.Contains(tagCollects[i]))
            {
                isBreak = true;
                break;
            }
        }
        // Nothing fires without a shared tag: against [a, b], tags "c,b" fire, while "c" alone
        // returns here.
        if (!isBreak)
        {
            return;
        }
        switch (target)
        {
            case TargetType.无:
                Trigger(new TAEventPara(servant, servant.charge, servant.skillId, servant.owner));
                break;
            case TargetType.法术:
                // 法术 sends the unit that was hit, while 无 and 自身 use this side's SkillCreated and
                // its owner.
                Trigger(new TAEventPara(other, servant.charge, servant.skillId, servant.owner));
                break;
            case TargetType.自身:
                Trigger(new TAEventPara(servant.owner, servant.charge, servant.skillId, servant.owner));
                break;
            case TargetType.敌人英雄:
                Trigger(new TAEventPara(servant.owner.team.otherTeam.GetRole(), servant.charge, servant.skillId, servant.owner));
                break;
            case TargetType.敌人英雄们:
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(servant.owner.team.otherTeam.GetAllRole().ToArray()), servant.charge, servant.skillId, servant.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
