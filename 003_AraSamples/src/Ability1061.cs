/*
 * Attaches a configured affix to the skill object that CheckTarget finds. The affix id is the
 * first '|' field of "abilitynumber".
 */
using UnityEngine;
using System.Collections;

public class Ability1061 : AbilityBase {

	public string affixId;

	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split ('|');
		affixId = System.Convert.ToString(aa[0]);
	}

	// 获得词缀
	public override void Execute (TAEventPara para) {
		base.Execute (para);
		SkillCreated sc;
		RoleController rc;
		CheckTarget (para.target, out sc, out rc);
		if (sc != null) {
			// The affix is built from the event's charge, source role and skill id, and it is
			// given sc.affixs, the target's affix collection.
			var affix = SkillAffixManager.current.GetAffix (affixId, para.charge, para.fromRole, para.skillId, sc.affixs);
			// 如果sc已经被触发了 应该直接触发词缀
			if (sc.started)
				affix.MyStart (); //  开始词缀
		} else {
			Debug.LogError ("目标错误:" + TrasformTool.GetPath (para.target.transform) + HashtableTool.ToJson (sa.info, 0));
		}
	}

}
