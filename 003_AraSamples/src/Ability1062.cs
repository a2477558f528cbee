/*
 * Changes a role's cost for one skill by a configured amount while the ability runs, and reverses
 * the change on stop. "abilitynumber" holds skillId|val.
 */
using UnityEngine;
using System.Collections;

public class Ability1062 : AbilityBase {

	public int skillId;
	public float val;

	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split ('|');
		skillId = System.Convert.ToInt32 (aa[0]);
		val = System.Convert.ToSingle (aa[1]);
	}

	/// <summary>
	/// Kept from Execute so that MyStop undoes the change on the same role.
	/// </summary>
	RoleController role;
	public override void Execute (TAEventPara para) {
		base.Execute (para);
		SkillCreated sc;
		CheckTarget (para.target, out sc, out role);
		if (role != null) {
			role.status.SetSkillCostChange (skillId, val);
			// SkillChange is called after each cost change, both here and in MyStop.
			FightController.current.SkillChange (role);
		} else {
			Debug.LogError ("目标错误:" + TrasformTool.GetPath (para.target.transform) + HashtableTool.ToJson (sa.info, 0));
		}
	}

	public override void MyStop () {
		base.MyStop ();
		if (role != null) {
			// Applies the negated amount, the counterpart of the change made in Execute.
			role.status.SetSkillCostChange (skillId, -val);
			FightController.current.SkillChange (role);
		}
	}
}
