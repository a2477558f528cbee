/*
 * Runs under a SkillServant and makes the servant's owner cast a randomly chosen skill every rate
 * seconds. Each cast starts from the servant's attackPos and uses the owner's arrowPos, along with
 * the servant's charge and skillId. The loop ends once the owner is gone, dead, or its collider is
 * unused. While the servant is paused, a due attack is skipped but the timer still resets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 召唤物自动攻击召唤物自身内容
/// </summary>
public class Ability1118 : AbilityBase
{
    public float rate;
    public string[] skills;
    public float angle1;
    public float angle2;
    public int[] skillIds;

    SkillServant servant;
    RoleController role;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] nums = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        rate = System.Convert.ToSingle(nums[0]);
        // Skill ids are comma-separated inside the second '|' field. For example, "2|101,102"
        // gives ids 101 and 102.
        skills = System.Convert.ToString(nums[1]).Split(',');
        skillIds = new int[skills.Length];
        for (int i = 0; i < skills.Length; i++)
        {
            skillIds[i] = System.Convert.ToInt32(skills[i]);
        }
        
    }
    
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant==null)
        {
            Debug.LogError("挂载错误");
            return;
        }

        role = servant.owner;
        sa.StartCzfTask(AutoAttack());
    }

    IEnumerator AutoAttack()
    {
        // The random generator is seeded from the fixed-update clock converted to an int.
        System.Random rand = new System.Random(System.Convert.ToInt32(CzfFixedUpdateManager.time));
        // t starts at rate, so the first attack comes after the first step.
        float t = rate;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            t += CzfFixedUpdateManager.deltaTime;
            if (t >= rate)
            {
                if (role == null || role.gameObject == null || role.death || !role.myCollider.used)
                {
                    yield break;
                }
                t = 0;
                if (!servant.paused)
                {
                    // The index is drawn from 0 up to, but not including, the number of ids, so
                    // each listed skill can be picked.
                    int num = rand.Next(0, skillIds.Length);
                    int skillId = skillIds[num];
                    var attackPos = servant.attackPos.position;
                    var arrowPos = role.arrowPos.position;
                    role.Attack(skillId, attackPos, false, arrowPos,role.transform.position,servant.charge,servant.skillId);
                }
                
            }
        }
    }
}
