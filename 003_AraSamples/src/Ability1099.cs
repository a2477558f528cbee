/*
 * Fires two arrows at once from the role's last arrow position toward its last target. They share
 * one group list and weave around the straight path in mirror image. Fly0 and Fly1 each place the
 * arrow on the line pos0 + speed0 * totalTime and add or subtract a sideways sine offset, so the
 * pair cross the line together and spread to opposite sides.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// 毒戒指抛射
/// </summary>
public class Ability1099 : AbilityBase
{
    /// <summary>
    /// 要发射的箭矢id
    /// </summary>
    private string arrowId;
    /// <summary>
    /// 速度
    /// </summary>
    private float speed;
    /// <summary>
    /// 长度比例
    /// </summary>
    private float rateLen;
    /// <summary>
    /// 宽度比例
    /// </summary>
    private float rateW;
    /// <summary>
    /// 发射的同组箭矢
    /// </summary>
    private List<SkillArrow> arrows;
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        //数据配置时使用|，注意：不要再内部使用此符号
        string[] tempSplit = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[] { '|' });
        arrowId = Convert.ToString(tempSplit[0]);
        speed = Convert.ToSingle(tempSplit[1]);
        rateLen = Convert.ToSingle(tempSplit[2]);
        rateW = Convert.ToSingle(tempSplit[3]);
    }
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if(para.target is RoleController)
        {
            RoleController role = (RoleController)para.target;

            List<SkillArrow> group = new List<SkillArrow>();
            // Replaced on every Execute, so it holds only the latest pair.
            arrows = new List<SkillArrow>();
            for (int i = 0; i < 2; i++)
            {
                SkillArrow arrow = SkillArrowManager.current.GetArrow(arrowId, para.charge, para.skillId, role);
                arrow.Init(role,role.lastArrowPos,role.lastTarget);//生成一个箭矢出来
                // Both arrows get the same list object, and each adds itself to it.
                arrow.arrowsGroup = group;
                arrow.arrowsGroup.Add(arrow);
                arrows.Add(arrow);

                if (i % 2 == 0)
                {
                    arrow.OnFly = Fly0;
                }
                else
                {
                    arrow.OnFly = Fly1;
                }

                if (arrow.owner.OnAttackArrow != null)
                {
                    arrow.owner.OnAttackArrow(arrow);
                }

                arrow.MyStart(arrow.owner, false);
                // Set after MyStart, as the aim direction times speed.
                arrow.speed0 = (role.lastTarget - role.lastArrowPos).normalized * speed;

            }
        }
    }

    private float Fly0(SkillArrow arrow, float deltaTime)
    {

        // Position is computed from elapsed time rather than accumulated step by step, so per-tick
        // errors do not build up.
        Vector2 pos = arrow.pos0 + arrow.speed0 * arrow.totalTime;
        //从0开始会抖动
        Vector2 temp = arrow.speed0.normalized;
        // (temp.y, -temp.x) is the direction turned 90 degrees clockwise. rateLen sets how fast
        // the sine advances per unit of totalTime and rateW its amplitude, so one full wave takes
        // 2π / rateLen.
        pos += new Vector2(temp.y, -temp.x) * Mathf.Sin(arrow.totalTime * rateLen) * rateW;

        Vector3 speed = (Vector3)pos - arrow.transform.position;//移动的方向
        arrow.transform.position = pos;
        arrow.transform.right = speed;//调整方向
        // Returns the distance covered in this call, after turning the arrow to face along it.
        return speed.magnitude;
    }
    private float Fly1(SkillArrow arrow, float deltaTime)
    {
        Vector2 pos = arrow.pos0 + arrow.speed0 * arrow.totalTime;
        Vector2 temp = arrow.speed0.normalized;
        pos -= new Vector2(temp.y, -temp.x) * Mathf.Sin(arrow.totalTime * rateLen) * rateW;

        Vector3 speed = (Vector3)pos - arrow.transform.position;//移动的方向
        arrow.transform.position = pos;
        arrow.transform.right = speed;//调整方向
        return speed.magnitude;
    }

}
