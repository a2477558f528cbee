/*
 * Runs when attached to an arrow and spawns arrowCount extra arrows from that arrow's position.
 * Each one gets a random positional jitter and a rotation taken from a fan running from maxAng
 * down to minAng, added to the source arrow's angles. All the new arrows share one group list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 多支箭
/// </summary>
public class Ability1114 : AbilityBase
{
    int arrowCount;
    string arrowId;
    float maxAng= 90;
    float minAng;
    float range; 
    SkillArrow skillArrow;
    RoleController role;


    /// <summary>
    /// The config fields, separated by '|', are count, arrowId, maxAng, minAng and range.
    /// </summary>
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] nums = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        arrowCount = System.Convert.ToInt32(nums[0]);
        arrowId = nums[1];
        maxAng = System.Convert.ToSingle(nums[2]);
        minAng = System.Convert.ToSingle(nums[3]);
        range = System.Convert.ToSingle(nums[4]);
    }
    
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is SkillArrow)
        {
            skillArrow = para.target as SkillArrow;
            role = skillArrow.owner;
        }
        else
        {
            throw new System.Exception("目标错误 只能挂在到箭矢上" + HashtableTool.ToJson(config));
        }

        CreateArrow();
    }

    void CreateArrow()
    {
        // This is the even angular step of the fan. For example, maxAng = 30, minAng = -30 and
        // three arrows give 30, 0 and -30 degrees.
        float singleAng = (maxAng - minAng) / (arrowCount - 1);
        List<SkillArrow> ss = new List<SkillArrow>();
        for (int i = 0; i < arrowCount; i++)
        {
            // New arrows are requested with a charge of 0 and are owned by the source arrow's
            // owner.
            SkillArrow arrow = SkillArrowManager.current.GetArrow(arrowId, 0, para.skillId, role);
            // Init takes the source position and target. The position is then overwritten with the
            // jittered one below.
            arrow.Init(role, skillArrow.transform.position,skillArrow.target);
            ss.Add(arrow);
            arrow.arrowsGroup = ss;
            float ang = maxAng - i * singleAng;
            // Each axis is offset by range times FightController.Rand(-1f, 1f).
            arrow.transform.position = skillArrow.transform.position + new Vector3(range * FightController.Rand(-1f, 1f),  range * FightController.Rand(-1f, 1f));
            arrow.transform.rotation = Quaternion.Euler(skillArrow.transform.eulerAngles + new Vector3(0,0,ang));
            if (arrow!=null && arrow.gameObject!=null)
            {
                if (arrow.owner.OnAttackArrow != null)
                {
                    arrow.owner.OnAttackArrow(arrow);
                }        
                arrow.MyStart(role, false);
            }


        }
    }
}
