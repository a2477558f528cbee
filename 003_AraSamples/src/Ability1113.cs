/*
 * Fires count arrows from the role's lastArrowPos, aimed either side of its lastTarget. All the
 * arrows share one arrowsGroup list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 骖箭
/// </summary>
public class Ability1113 : AbilityBase
{
    /// <summary>
    /// Read from the config string, whose '|'-separated fields are count, arrowId and dis, in that
    /// order.
    /// </summary>
    public int count;
    public string arrowId;
    public float dis;
    RoleController role;

    private bool started = false;


    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] nums = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        count = System.Convert.ToInt32(nums[0]);
        arrowId = System.Convert.ToString(nums[1]);
        dis = System.Convert.ToSingle(nums[2]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is  RoleController)
        {
            role = para.target as RoleController;
        }
        else
        {
            Debug.LogError("挂载错误 !");
            return;
        }
        // The target is checked before the flag, so a wrong target does not use up the single run.
        if (started)
        {
            Debug.LogError("重复启动!");
            return;
        }
        started = true;
        MyTask(para.charge,para.skillId);
    }

    void MyTask(float charge,int skillId)
    {
        List<SkillArrow> skillArrows = new List<SkillArrow>();
        for (int i = 0; i < count; i++)
        {
            SkillArrow arrow = SkillArrowManager.current.GetArrow(arrowId, charge,skillId, role);
            Vector2 targetPos;
            // Only the first arrow aims dis to the left. Every later arrow aims at the same point
            // dis to the right.
            if (i == 0)
            {
                targetPos = new Vector2(role.lastTarget.x - dis, role.lastTarget.y);
            }
            else
            {
                targetPos = new Vector2(role.lastTarget.x+ dis, role.lastTarget.y);
            }
            arrow.Init(role, role.lastArrowPos, targetPos);
            // The same list is given to every arrow and grows as the loop goes on, so earlier
            // arrows see the ones added after them.
            arrow.arrowsGroup = skillArrows;
            skillArrows.Add(arrow);
            // The owner's OnAttackArrow hook sees each arrow before MyStart launches it.
            if (arrow.owner.OnAttackArrow != null)
            {
                arrow.owner.OnAttackArrow(arrow);
            }
            arrow.MyStart(role);
        }
    }
}
