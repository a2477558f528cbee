/*
 * While active, converts damage a role takes into energy, through the fight controller. Config is
 * rate|energy. For example, rate 100, energy 20 and harm 50 give 50 * 20 / 100 = 10 energy.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability1069 : AbilityBase {
	public float rate; // 除以这个数字 得到小数
	public float energy; //✍ == 改变值


	RoleController role;
	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split ('|');
		rate = System.Convert.ToSingle(aa[0]);
		energy = System.Convert.ToSingle(aa[1]);
	}
	public override void Execute (TAEventPara para) {
		base.Execute (para);
		SkillCreated sc;
		CheckTarget (para.target, out sc, out role);
		if (role != null) {
			// Removing the handler before adding it keeps a repeated Execute from subscribing it
			// twice.
			role.OnHarm -= OnHarm;
			role.OnHarm += OnHarm;
		} else {
			Debug.LogError ("目标错误:" + TrasformTool.GetPath (para.target.transform) + HashtableTool.ToJson (sa.info, 0));
		}
	}

	void OnHarm(float harm, MonoBehaviour fromRole) {
		// Zero or negative harm grants nothing.
		if (harm > 0) 
			FightController.current.ChangeEnergy (role, harm * energy / rate, true);
	}

	public override void MyStop () {
		base.MyStop ();
		if (role != null) {
			role.OnHarm -= OnHarm;
		}
	}
}
