/*
 * Spawns an explosion servant at the position of the skill object this ability sits under, on
 * every execution. Config is harm|type|range|effect|sound, and type selects which side is damaged,
 * as noted on the field.
 */
using UnityEngine;
using System.Collections;

public class Ability1071 : AbilityBase {

	public float harm;
	public float range;
	public int type; // 类型：1：伤害我方 2：伤害敌方 3：全部伤害
	public SkillCreated sc;
	public string effect;
	public string sound;

	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split ('|');
		harm = System.Convert.ToSingle(aa[0]);
		type = System.Convert.ToInt32(aa[1]);
		range = System.Convert.ToSingle(aa[2]);
		effect = aa [3];
		sound = aa [4];
	}

	public override void MyStart () {
		base.MyStart ();
		// The host skill object is looked up once at start. Execute does nothing if it was not
		// found or its object is gone.
		sc = sa.GetComponentInParent<SkillCreated> ();
		if (sc == null) {
			var saManager = sa.GetComponentInParent<SkillAffixManager> ();
			if (saManager == null) {
				Debug.LogError ("Ability1003 只能挂载在箭矢上" + TrasformTool.GetPath(sa.transform));
			}
		}
	}

	public override void Execute (TAEventPara para) {
		base.Execute (para);
		if (sc != null && sc.gameObject != null) {
			SkillServantManager.current.GetBoomServant (sc.transform.position, harm, sc.owner, para.charge, para.skillId, type, range, effect, sound);
		}
	}
}
