/*
 * Drops count summoned servants of type servantId for a target role at height 13.5, at x = middle
 * for a left-side team and x = -middle otherwise.
 */
using System;
using System.Collections;
using UnityEngine;

public class Ability1137 : AbilityBase
{

    public string servantId;
    public int count;
    public float middle;

    public Vector3 pos;


    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] abilityNumber = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        count = Convert.ToInt32(abilityNumber[0]);
        servantId = Convert.ToString(abilityNumber[1]);
        middle = Convert.ToSingle(abilityNumber[2]);
    }


    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        int i = 0;
        string key = "_jianyv_";
       
        if (para.target is RoleController)
        {
            RoleController role = (RoleController)para.target;
            if (role.team.left)
            {
                pos = new Vector3(middle, 13.5f, 0);
            }
            else
            {
                pos = new Vector3(-middle, 13.5f, 0);
            }
            for (int j = 0; j < count; j++)
            {
                if (servantId != null && servantId != string.Empty)
                {
                    // Each servant gets an id made of the role id, the key string and a running
                    // index, so ids within one call differ; i advances only when a servant is
                    // requested.
                    SkillServantManager.current.GetServant(servantId, pos, role, para.charge,para.skillId, role.id + key + i);
                    i++;
                }
            }
        }
    }
}
