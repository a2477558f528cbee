/*
 * Spawns count summoned servants of type createid at the position of a target SkillServant, each
 * owned by the event's fromRole and carrying its charge and skill id; a missing fromRole or a
 * target that is not a servant does nothing.
 */
using System;
using System.Collections;
using UnityEngine;
using Spine.Unity;

public class Ability1135 : AbilityBase
{
    public int count;
    public string createid;


    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // abilitynumber is 'count|createid'; a count of zero or less spawns nothing.
        string[] abilityNumber = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        count = Convert.ToInt32(abilityNumber[0]);
        createid = abilityNumber[1];
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.fromRole == null) return;
        if (para.target is SkillServant)
        {
            var ss = (SkillServant)para.target;
            for (int i=0;i<count;i++)
            {
              var cd =  GamePara.skillServant[createid];
              var servant =  SkillServantManager.current.GetServant(createid, ss.transform.position,para.fromRole, para.charge, para.skillId, null);
            }

        }
    }
}
