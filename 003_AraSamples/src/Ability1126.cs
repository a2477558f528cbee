/*
 * When executed on a RoleController, spawns count copies of the configured servant at the role's
 * last arrow position. Other targets, an empty or null servant id, or a count of zero or less
 * spawn nothing.
 */
using UnityEngine;
using System.Collections;

public class Ability1126 : AbilityBase
{
	public string servantId;
	public int count;

	public Ability1126(){
	}

	public override void LoadConfig(Hashtable config){
		base.LoadConfig(config);
		string[] num = HashtableTool.GetVal<string>(config,"abilitynumber",null).Split('|');
		count = System.Convert.ToInt32(num[0]);
		servantId = System.Convert.ToString(num[1]);
	}

	public override void Execute(TAEventPara para){
		base.Execute(para);
		if(para.target is RoleController){
			RoleController role = (RoleController)para.target;

			for(int i = 0;i < count;++i){
				if(servantId == null || servantId == string.Empty)
					continue;
				SkillServantManager.current.GetServant(servantId,role.lastArrowPos,role,para.charge,para.skillId);
			}
		}
	}
}
