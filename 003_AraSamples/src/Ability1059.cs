/*
 * Adds a configured number to one entry of the target skill object's info table. The key and the
 * amount come from "abilitynumber" in the form key|value.
 */
using UnityEngine;
using System.Collections;

public class Ability1059 : AbilityBase {

	public string key;
	public float val; //✍ == 改变值

	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split('|');
		key = System.Convert.ToString (aa [0]);
		val = System.Convert.ToSingle (aa [1]);
	}

	// 修改数值
	public override void Execute (TAEventPara para) {
		base.Execute (para);
		SkillCreated sc;
		if (para.target is SkillCreated)
			sc = (SkillCreated)para.target;
		else
			sc = para.target.GetComponentInParent<SkillCreated>();
		if (sc != null) {
			// A missing key reads as 0. With val 5, an absent entry becomes 5 and an entry of 3
			// becomes 8.
			sc.info[key] = HashtableTool.GetVal (sc.info, key, 0f) + val;
		} else {
			Debug.LogError ("目标错误:" + TrasformTool.GetPath (para.target.transform) + HashtableTool.ToJson (sa.info, 0));
		}
	}
}
