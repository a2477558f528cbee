/*
 * Scales named numeric entries of a target skill object's info table by percentages while active,
 * and divides them back on stop. Each '|' field is key%rate; for example "k%0.5" multiplies k by
 * 1.5.
 */
using UnityEngine;
using System.Collections;

public class Ability1064 : AbilityBase {

	public System.Collections.Generic.List<string> vals;

	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var str = HashtableTool.GetVal<string> (config, "abilitynumber");
		if (StringTool.IsNullOrEmpty(str)) {
			throw new System.Exception ("Ability1064 abilitynumber 格式不对:" + config.ToJson());
		}
		vals = new System.Collections.Generic.List<string> (str.Split ('|'));
		if (vals.Count == 0) {
			throw new System.Exception ("Ability1064 abilitynumber 格式不对:" + config.ToJson());
		}
	}

	/// <summary>
	/// Remembered by Execute so that MyStop divides the same table it multiplied.
	/// </summary>
	SkillCreated sc;
	// 修改数值
	public override void Execute (TAEventPara para) {
		base.Execute (para);
		if (para.target is SkillCreated) {
			sc = (SkillCreated)para.target;

			ChangeInfo (sc.info);
		} else {
			Debug.LogError ("目标错误:" + TrasformTool.GetPath (para.target.transform) + HashtableTool.ToJson (sa.info, 0));
		}
	}

	public override void MyStop () {
		base.MyStop ();
		if (sc != null) {
			ChangeInfo (sc.info, false);
		}
	}

	void ChangeInfo(Hashtable info, bool add = true) {
		try {
			foreach(var val in vals) {
				var ns = val.Split ('%');
				string key = ns [0];
				float r = float.Parse (ns [1]);
				if (add)
					info [key] = HashtableTool.GetVal<float> (info, key) * (1 + r);
				else
					info [key] = HashtableTool.GetVal<float> (info, key) / (1 + r);
			}
		} catch {
			throw new System.Exception ("Ability1064 abilitynumber 格式不对:" + config.ToJson());
		}
	}

}
