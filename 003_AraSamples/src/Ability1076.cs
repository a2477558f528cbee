/*
 * Pulls targets touching the hosting skill object toward its position each fixed tick, by at most
 * speed units per second. Roles among them get roleTrans.ignoreTrans set while pulled. Targets
 * that leave range are dropped and their flag is cleared. Stop ends the coroutine and clears the
 * flag on all remaining targets.
 */
using UnityEngine;
using System.Collections;

public class Ability1076 : AbilityBase {

	public float speed; // 脱离速度

	SkillCreated servant;
	CzfCoroutine coro;

	System.Collections.Generic.List<MonoBehaviour> targets = new System.Collections.Generic.List<MonoBehaviour>();

	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split ('|');
		speed = System.Convert.ToSingle(aa[0]);
	}

	// 每隔0.5s检测一次  (与区域模型效果产生碰撞的目标)脱离
	public override void MyStart () {
		base.MyStart ();
		servant = sa.GetComponentInParent<SkillCreated> ();
		if (servant == null || servant.owner == null) {
			Debug.LogError ("挂载错误");
			return;
		}
		coro = MonoBehaviourTool.StartCzfTask (servant, MyTask ());
	}


	public override void Execute (TAEventPara para) {
		base.Execute (para);
		// Executing again for the same target is ignored.
		if (!targets.Contains (para.target)) {
			targets.Add (para.target);
			if (para.target is RoleController) {
				RoleController rc = (RoleController)para.target;
				rc.roleTrans.ignoreTrans = true;
			}
		}
	}

	public override void MyStop () {
		base.MyStop ();
		MonoBehaviourTool.StopCzfTask (servant, coro);
		foreach (var mono in targets) {
			if (mono is RoleController) {
				RoleController rc = (RoleController)mono;
				rc.roleTrans.ignoreTrans = false;
			}
		}
	}

	System.Collections.IEnumerator MyTask () {
		// Per-tick step length. For example, speed 100 with a 0.02 s tick gives 2 units.
		float s = speed * CzfFixedUpdateManager.deltaTime;
		while(true){
			yield return CzfFixedUpdateManager.wait;
			for (int i = 0; i < targets.Count; i ++) {
				var mono = targets [i];
				if (!servant.CheckInRange (mono)) {
					targets.RemoveAt (i);
					servant.RemoveCheck (mono);
					if (mono is RoleController) {
						RoleController rc = (RoleController)mono;
						rc.roleTrans.ignoreTrans = false;
					}
					// Stepping back after RemoveAt keeps the next target from being skipped.
					i--;
					continue;
				}
				Vector3 speed = (servant.transform.position - mono.transform.position).SetZ (0);
				// Capping the step at s lets a target closer than one step land on the center
				// instead of passing it.
				if (speed.magnitude > s) {
					speed = speed.normalized * s;
				}
				mono.transform.Translate (speed);
			}
		}
	}


}
