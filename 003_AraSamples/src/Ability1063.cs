/*
 * Rewrites the "abilitynumber" parameter of each affix on the target skill object whose name
 * matches myName, then reloads that affix's ability so the new values take effect. The config is
 * split on '&' rather than '|', so val can itself hold '|'-separated fields.
 */
using UnityEngine;
using System.Collections;

public class Ability1063 : AbilityBase {

	public string myName;
	public string val;

	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split ('&');
		myName = System.Convert.ToString(aa[0]);
		val = System.Convert.ToString(aa[1]);
	}

	// 修改其他词缀数据
	public override void Execute (TAEventPara para) {
		base.Execute (para);
		SkillCreated sc;
		if (para.target is SkillCreated)
			sc = (SkillCreated)para.target;
		else
			sc = para.target.GetComponentInParent<SkillCreated>();
		if (sc != null) {
			foreach(var skillAff in sc.allAffix) {
				if (skillAff.name == myName) {
					skillAff.info ["abilitynumber"] = val;
					skillAff.ablility.LoadConfig (skillAff.info);
				}
			}
		} else {
			Debug.LogError ("目标错误:" + para.target.gameObject.name);
		}
	}
}
