/*
 * Makes the owner of the hosting servant perform a configured skill attack toward the event
 * target, starting from the owner's arrowPos. A role target is aimed at through its harmAble
 * transform; any other target is aimed at its own position.
 */
using UnityEngine;
using System.Collections;

public class Ability1073 : AbilityBase {

	public int skillId;

	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split ('|');
		skillId = System.Convert.ToInt32 (aa[0]); 
	}

	SkillServant servant;
	RoleController role;
	public override void Execute (TAEventPara para) {
		base.Execute (para);
		servant = sa.GetComponentInParent<SkillServant> ();
		if (servant == null || servant.owner == null) {
			Debug.LogError ("挂载错误");
			return;
		}
		role = servant.owner;

		Vector3 pos;
		if (para.target is RoleController) {
			var rc = (RoleController)para.target;
			pos = rc.harmAble.transform.position;
		} else {
			pos = para.target.transform.position;
		}
		var ap = role.arrowPos.position;
		// The servant's charge and skill id are passed on with the attack.
		role.Attack (skillId, pos, false, ap, role.transform.position, servant.charge, servant.skillId);
	}
}
