/*
 * Deflects a SkillArrow that hits the SkillCreated carrying this ability by turning the arrow's
 * current velocity through a random angle. The angle is drawn from angle1..angle2 or
 * angle3..angle4, depending on whether the arrow is at or above the object's centre. The pairing
 * is reversed when the object's team is the left one.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 制造一个随机方向的反射
/// </summary>
public class Ability1093 : AbilityBase
{
    public float angle1;
    public float angle2;
    public float angle3;
    public float angle4;

    SkillCreated sc;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);

        string[] tempSplit = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[] { '|' });
        // The four parts form two ranges, each passed as min and max to FightController.Rand.
        angle1 = System.Convert.ToSingle(tempSplit[0]);
        angle2 = System.Convert.ToSingle(tempSplit[1]);
        angle3 = System.Convert.ToSingle(tempSplit[2]);
        angle4 = System.Convert.ToSingle(tempSplit[3]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);

        sc = sa.GetComponentInParent<SkillCreated>();
        if (sc == null)
        {
            Debug.LogError("只能挂在目标上");
            return;
        }

        if (para.target is SkillArrow)
        {
            SkillArrow arrow = (SkillArrow)para.target;
            
            //判断我是否在线 撞击的是我的线还是对方的线;
            float tempAngle;
            // For a team that is not left, an arrow at or above centre gets angle1..angle2; for
            // the left team the same arrow gets angle3..angle4.
            if (!sc.GetTeam().left)
            {
                //在另一条线
                if (arrow.transform.position.y >= sc.transform.position.y)
                {
                    tempAngle = FightController.Rand(angle1, angle2);
                }
                else
                {
                    tempAngle = FightController.Rand(angle3, angle4);
                }
            }
            else
            {
                //烧和我同一条线
                if (arrow.transform.position.y >= sc.transform.position.y)
                {
                    tempAngle = FightController.Rand(angle3, angle4);
                }
                else
                {
                    tempAngle = FightController.Rand(angle1, angle2);
                }
            }
            //重新发射设定角度
            arrow.ReFly(arrow.nowSpeed.Rotate(tempAngle, Vector3.forward));
        }
        else
        {
            Debug.LogError("目标错误:" + para.target.name);
        }

        



    }
}
