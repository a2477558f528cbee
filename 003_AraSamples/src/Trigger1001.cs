/*
 * Fires once each time the parent Skill raises OnUse. It turns the configured target type into
 * event data: the arrow, the user, the opposing team's role, or the opposing team's roles as a
 * group. Outside a Skill it subscribes to nothing and logs an error unless it sits under
 * SkillAffixManager, where the templates live.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///技能每释放一次都会触发一次。
/// </summary>
public class Trigger1001 : TriggerBase
{


    Skill skill;

    public override void MyStart()
    {
        base.MyStart();
        skill = sa.GetComponentInParent<Skill>();
        if (skill != null)
        {
            skill.OnUse += MyTrigger;
        }
        else
        {
            var mana = sa.GetComponentInParent<SkillAffixManager>();
            if (mana == null)
            {
                Debug.LogError("Trigger1001 只能挂载在技能上");
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (skill != null)
        {
            skill.OnUse -= MyTrigger;
        }
    }

    /// <summary>
    /// Each case passes along charge, lv and the role that used the skill. The group case copies
    /// the roles into a MonoBehaviour list for TriggerGroup.
    /// </summary>
    void MyTrigger(RoleController role, SkillArrow arrow, float charge, int lv)
    {
        switch (target)
        {
            case TargetType.无:
                Debug.LogError("Trigger1001 没有目标0");
                break;
            case TargetType.法术:
                Trigger(new TAEventPara(arrow, charge, lv, role));
                break;
            case TargetType.自身:
                Trigger(new TAEventPara(role, charge, lv, role));
                break;
            case TargetType.敌人英雄:
                Trigger(new TAEventPara(role.team.otherTeam.GetRole(), charge, lv, role));
                break;
            case TargetType.敌人英雄们:
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(role.team.otherTeam.GetAllRole().ToArray()), charge, lv, role));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
