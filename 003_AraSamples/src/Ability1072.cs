/*
 * Applies a movement-rate modifier to each role or skill object it executes on, and records them
 * so the modifier can be removed on pause and re-added on restart. A moveRate of 0 also adds a
 * hold flag to roles. The enable flag makes repeated pauses or restarts do nothing, and stop goes
 * through pause to undo every change.
 */
using UnityEngine;
using System.Collections;

public class Ability1072 : AbilityBase {

	// 能力编号	目标	参数类型	参数id	备注		参数类型2	“参数2”	备注
	// 1072	被阻挡的目标	float	“速度***%”	改变移动速度为X%	JumpRate	“速度***%”	改变移动速度为X%
	// 1072	被阻挡的目标	float	“速度-***%”	减少移动速度为X%	JumpRate	“速度-***%”	减少移动速度为X%


	public float moveRate;
	bool enable = true;

	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split ('|');
		moveRate = System.Convert.ToSingle(aa[0]);
	}
	/// <summary>
	/// Targets are recorded even while paused, so MyRestart applies the modifier to them as well.
	/// </summary>
	System.Collections.Generic.List<RoleController> roles = new System.Collections.Generic.List<RoleController> ();
	System.Collections.Generic.List<SkillCreated> myScs = new System.Collections.Generic.List<SkillCreated> ();
	public override void Execute (TAEventPara para) {
		base.Execute (para);
		RoleController rc = para.target.GetComponentInParent<RoleController> ();
		if (rc != null) {
			// While paused, a target is recorded but not modified yet.
			if (enable) {
				rc.status.jumpRate.Add (moveRate);
				if (moveRate == 0) {
					rc.status.isHold.Add (true);
				}
			}
			roles.Add (rc);
		} else {
			SkillCreated sk = para.target.GetComponentInParent<SkillCreated> ();
			if (sk != null) {
				if (enable) {
					sk.status.jumpRate.Add (moveRate);
				}
				myScs.Add (sk);
			} else {
				Debug.LogError ("目标错误:" + para.target.gameObject.name);
			}
		}
	}

	public override void MyPause () {
		// A second pause returns early, so jumpRate entries are not removed twice.
		if (!enable)
			return;
		enable = false;
		if (roles != null) {
			for (int i = 0; i < roles.Count; i++) {
				var rc = roles [i];
				rc.status.jumpRate.Remove (moveRate);
				if (moveRate == 0) {
					rc.status.isHold.Remove (true);
				}
			}
		}
		if (myScs != null)
			for (int i = 0; i < myScs.Count; i++) {
				var o = myScs [i];
				o.status.jumpRate.Remove (moveRate);
			}
	}

	public override void MyRestart () {
		if (enable)
			return;
		enable = true;
		base.MyRestart ();
		if (roles != null) {
			for (int i = 0; i < roles.Count; i++) {
				var rc = roles [i];
				rc.status.jumpRate.Add (moveRate);
				if (moveRate == 0) {
					rc.status.isHold.Add (true);
				}
			}
		}
		if (myScs != null)
			for (int i = 0; i < myScs.Count; i++) {
				var o = myScs [i];
				o.status.jumpRate.Add (moveRate);
			}
	}

	/// <summary>
	/// Stop reuses MyPause. If the ability is already paused, there is nothing left to remove.
	/// </summary>
	public override void MyStop () {
		base.MyStop ();
		MyPause ();
	}

}
