/*
 * Fires when the parent SkillServant's OnTrigger reports an enemy arrow whose "tag" field has no
 * entry in excludeTags. It then builds event data from the target type, using the servant's
 * charge, skillId and owner. LoadConfig reads the exclusion list from the first '|' field of
 * triggernumber, split by ','. When StringTool.IsNullOrEmpty reports triggernumber empty, the list
 * stays empty and no arrow is filtered by tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 召唤物与箭矢发生碰撞的时候，排除指定Tag单位
/// </summary>
public class Trigger1007 : TriggerBase
{


    SkillServant servant;
    List<string> excludeTags = new List<string>();
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string triggerNumber = HashtableTool.GetVal<string>(config, "triggernumber");
        if (!StringTool.IsNullOrEmpty(triggerNumber))
        {
            string[] excludeTag = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
            if (excludeTag != null && excludeTag.Length > 0)
            {
                excludeTags = new List<string>(excludeTag[0].Split(','));
            }
        }
    }

    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null)
        {
            // Outside a SkillServant nothing is subscribed; the error is logged only when the
            // trigger is not under SkillAffixManager.
            servant.OnTrigger += MyTrigger;
        }
        else
        {
            var mana = sa.GetComponentInParent<SkillAffixManager>();
            if (mana == null)
            {
                Debug.LogError("Trigger1007 只能挂载在召唤物上");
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
        // The arrow must be on the collider's own object, not on a parent. Same-team arrows,
        // ownerless arrows and an ownerless servant are ignored.
        SkillArrow arrow = collider.GetComponent<SkillArrow>();
        if (arrow == null || arrow.owner == null || servant.owner == null || arrow.owner.team == servant.owner.team)
        {
            return;
        }
        // For example, with excludeTags [shield], arrow tags "fire,shield" return here, while
        // "fire" goes on to fire.
        if (excludeTags.Count > 0)
        {
            string tags = HashtableTool.GetVal<string>(arrow.info, "tag");
            string[] tagCollects = tags.Split(',');
            for (int i = 0; i < tagCollects.Length; i++)
            {
                if (excludeTags.Contains(tagCollects[i]))
                {
                    return;
                }
            }
        }

        switch (target)
        {
            case TargetType.无:
                Trigger(new TAEventPara(servant, servant.charge, servant.skillId, servant.owner));
                break;
            case TargetType.法术:
                // 法术 sends the colliding arrow, while 无 sends the servant.
                Trigger(new TAEventPara(arrow, servant.charge, servant.skillId, servant.owner));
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
