/*
 * Pairs one trigger with one ability, both built from the same level-adjusted config by
 * LoadConfig. MyStart routes the trigger's OnTrigger and OnTriggerGroup into the ability's Execute
 * and then starts both, and MyStop reverses that. MyDestroy stops the pair and then raises
 * OnMyDestroy, which SkillAffixManager uses to hand the object back to its pool.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 触发效果，挂载在法术上，执行触发器和能力
/// </summary>
public class SkillAffix : MonoBehaviour
{
    public CzfEvent<SkillAffix> OnMyDestroy;
    public AbilityBase ablility;
    /// <summary>
    /// 触发器
    /// </summary>
    public TriggerBase trigger;
    public Hashtable info;

    public void LoadConfig(Hashtable config, float charge, RoleController role,int skillId)
    {
        info = Skill.GetLvUpInfo(config, role, skillId);
        ablility = AbilityBase.Create(info, this);
        trigger = TriggerBase.Create(info, this);
    }

    public void MyStart()
    {
        if (this.gameObject != null)
        {
            trigger.OnTrigger += ablility.Execute;
            trigger.OnTriggerGroup += ablility.Execute;
            trigger.MyStart();
            ablility.MyStart();
        }
    }

    public void MyDestroy()
    {
        MyStop();
        if (OnMyDestroy != null)
        {
            OnMyDestroy(this);
        }
    }

    public void MyStop()
    {
        trigger.MyStop();
        ablility.MyStop();
        trigger.OnTrigger -= ablility.Execute;
        trigger.OnTriggerGroup -= ablility.Execute;
    }
}
