/*
 * Adds a true entry to the cantBack collection of a target role or skill object, and removes one
 * such entry on stop.
 */
using UnityEngine;

public class Ability1068 : AbilityBase {
	// 无伤透穿 不会被阻挡 和 返回
	RoleController role;
	SkillCreated created;
	public override void Execute (TAEventPara para) {
		base.Execute (para);
		if (para.target is RoleController) {
			role = (RoleController)para.target;
			role.status.cantBack.Add (true);
		} else if (para.target is SkillCreated) {
			created = (SkillCreated)para.target;
			created.status.cantBack.Add (true);
		} else {
			Debug.LogError ("目标错误:" + para.target.name);
		}
	}

	bool Trigger (bool bln) {
		return false;
	}

	public override void MyStop () {
		base.MyStop ();
		// Both fields are checked because Execute sets whichever one matched the target's type.
		if (role != null) {
			role.status.cantBack.Remove (true);
		}
		if (created != null) {
			created.status.cantBack.Remove (true);
		}
	}
}
