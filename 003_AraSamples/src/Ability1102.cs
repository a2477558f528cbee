/*
 * Lets an arrow pass through roles: Execute sets canPierceRole on a SkillArrow target, and for any
 * other target it only logs an error.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 贯穿
/// </summary>
public class Ability1102 : AbilityBase
{
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        
        if(para.target is SkillArrow)
        {
            SkillArrow arrow = (SkillArrow)para.target;
            arrow.canPierceRole = true;
        }
        else
        {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }
}
