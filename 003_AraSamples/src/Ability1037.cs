/*
 * Swaps one of the targeted role's skills for skillId2 while active, by writing into
 * status.replaceSkill and removing that key in MyStop. The config is "skillId1|skillId2".
 */
using UnityEngine;

/// <summary>
/// 替换技能
/// </summary>
public class Ability1037 : AbilityBase
{
    public int skillId1;
    public int skillId2;
    private RoleController role;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        skillId1 = System.Convert.ToInt32(nubmers[0]);
        skillId2 = System.Convert.ToInt32(nubmers[1]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is RoleController)
        {
            role = (RoleController)para.target;
            // A skillId1 of 0 means the role's attackSkill; e.g. "0|2005" maps attackSkill to
            // 2005, while "1001|2005" maps 1001 to 2005. The indexer overwrites any earlier
            // mapping for the same key.
            if (skillId1 == 0)
            {
                role.status.replaceSkill[role.attackSkill] = skillId2;
            }
            else
            {
                role.status.replaceSkill[skillId1] = skillId2;
            }
        }
        else
        {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (role != null)
        {
            if (skillId1 == 0)
            {
                // attackSkill is read again at stop time, so whatever key it names then is the one
                // removed.
                role.status.replaceSkill.Remove(role.attackSkill);
            }
            else
            {
                role.status.replaceSkill.Remove(skillId1);
            }
        }
    }
}
