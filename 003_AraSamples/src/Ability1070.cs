/*
 * Attaches each configured servant to the nearest role above the event target, or, if there is
 * none, to the nearest skill object. The servant ids are the comma-separated list in the first '|'
 * field of "abilitynumber".
 */
using UnityEngine;
using System.Collections;

public class Ability1070 : AbilityBase {


	public System.Collections.Generic.List<string> servantIds;
	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split ('|');
		string ids = System.Convert.ToString(aa[0]);
		servantIds = new System.Collections.Generic.List<string> (ids.Split(','));
	}
	public override void Execute (TAEventPara para) {
		base.Execute (para);
		MonoBehaviour target = para.target.GetComponentInParent<RoleController>();
		if (target == null) {
			target = para.target.GetComponentInParent<SkillCreated> ();
		}
		if (target == null) {
			Debug.Log ("错误的目标");
		}
		foreach (var perfabId in servantIds) {
			// Empty ids, which come from leading, trailing or doubled commas, are skipped.
			if (perfabId == null || perfabId == string.Empty)
				continue;
			SkillServantManager.current.ServantAddToTarget (perfabId, para.fromRole, target, para.charge, para.skillId, true);
		}
	}
}
