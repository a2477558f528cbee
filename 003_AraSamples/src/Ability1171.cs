/*
 * Summons one servant at a chosen point when executed. With isForced set, the point is the event
 * target's position. Otherwise it is a spot measured from x = 0 toward the enemy role, or the
 * caster's last target. The point loses its z when it is passed to the servant manager.
 */
using UnityEngine;
using System.Collections;

public class Ability1171 : AbilityBase
{
    /// <summary>
    /// 召唤物数量
    /// </summary>
    public int count;

    /// <summary>
    /// 召唤物的id
    /// </summary>
    public string createid;

    /// <summary>
    /// 是否强制放在目标处
    /// </summary>
    public bool isForced;

    /// <summary>
    /// 距离
    /// </summary>
    public float distance;

    /// <summary>
    /// 距离垂直偏移
    /// </summary>
    public float offsetY;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] needtoString = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        needtoString.GetNextElement(out count, 1)
                    .GetNextElement(out createid, "null").GetNextElement(out isForced, true)
                    .GetNextElement(out distance, 0f)
                    .GetNextElement(out offsetY, 0);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);

        if (para.fromRole == null)
        {
            return;
        }
        // "null" is the config fallback for createid, so an unset id spawns nothing.
        if (createid == "null")
        {
            return;
        }

        Vector3 pos = Vector3.zero;
        if (isForced)
        {
            pos = para.target.transform.position;
        }
        else
        {
            if (para.fromRole.lastAutoTarget)
            {
                pos = para.fromRole.team.otherTeam.GetRole().transform.position;
                // p1 is the enemy's point with x set to 0, so dir is the unit x direction toward
                // the enemy. For example, an enemy at (6,1) with distance 4 and offsetY 2 gives
                // (4,3). An enemy at x = 0 gives a zero dir.
                Vector3 p1 = pos.SetX(0);
                Vector3 dir = (pos - p1).normalized;
                pos = p1 + dir * distance + Vector3.up * offsetY;
            }
            else
            {
                pos = para.fromRole.lastTarget;
            }
        }
        SkillServantManager.current.GetServant(createid, new Vector2(pos.x, pos.y), para.fromRole,para.charge,para.skillId);
    }
}
