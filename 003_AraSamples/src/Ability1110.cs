/*
 * Spawns two servants of the configured id, mirrored horizontally around the caster's last target
 * point.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 分身
/// </summary>
public class Ability1110 : AbilityBase
{
    public float pos;
    public string createid;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] nums = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        pos = System.Convert.ToSingle(nums[0]);
        createid = nums[1];
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);   
        if (para.target == null)
        {
            throw new System.Exception(" para.target==null ");
        }
        // The spawn centre is the casting role's lastTarget, not the target's position. The target
        // is only checked for null.
        Vector2 targetPos = para.fromRole.lastTarget;
        // With i = 0 the servant goes to the right, and with i = 1 to the left. For example,
        // lastTarget.x = 3 and pos = 2 put the servants at x = 5 and x = 1.
        for (int i = 0; i < 2; i++)
        {
            float x=0;
            if (i==0)
            {
                x = targetPos.x+pos;
            }
            else
            {
                x = targetPos.x - pos;
            }
            Hashtable ss = GamePara.skillServant[createid];
            SkillServantManager.current.GetServant(createid, new Vector2(x, targetPos.y), para.fromRole,para.charge,para.skillId);
        }

    }
}
