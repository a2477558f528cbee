/*
 * When executed on a skill object, spawns count servants at its position and drifts each one in a
 * random direction for time seconds. The distance covered is between a third of range and the
 * whole range. Config is count|servantId|range|time. Directions are limited to one half-plane
 * chosen by the skill object's team side. The movement runs as a coroutine hosted by the fight
 * controller.
 */
using UnityEngine;
using System.Collections;

public class Ability1067 : AbilityBase {

	// 每次命中时会呈扇形发射8个锥子
	public float range;
	public float time;
	public int count;
	public string servantId; // 仆人

	SkillCreated sc;

	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split ('|');
		count = System.Convert.ToInt32 (aa[0]);
		servantId = System.Convert.ToString (aa[1]);
		range = System.Convert.ToSingle (aa[2]);
		time = System.Convert.ToSingle (aa[3]);
	}

	public override void Execute (TAEventPara para) {
		base.Execute (para);
		RoleController role;
		CheckTarget (para.target, out sc, out role);
		if (sc != null) {
			role = sc.owner;
			MonoBehaviourTool.StartCzfTask (FightController.current, MyTask ());
		} else {
			Debug.LogError ("目标错误:" + TrasformTool.GetPath (para.target.transform) + HashtableTool.ToJson (sa.info, 0));
		}
	}

	System.Collections.IEnumerator MyTask () {
		var speeds = new System.Collections.Generic.List<Vector2>();
		var transforms = new System.Collections.Generic.List<Transform>();
		for(int i = 0; i < count; i ++) {
			// Per-tick step: a speed between range/3/time and range/time, times the tick length.
			// For example, range 300 and time 1 give 100 to 300 units per second.
			var s = FightController.Rand (range / 3 / time, range / time) * CzfFixedUpdateManager.deltaTime;
			float r;
			// A left-side team gets angles from 180 to 360, and any other team gets 0 to 180,
			// rotating Vector2.up about the z axis.
			if (sc.GetTeam().left) {
				r = FightController.Rand (180f, 360f);
			} else {
				r = FightController.Rand (0f, 180f);
			}
			speeds.Add (VectorTool.Rotate (Vector2.up, r, Vector3.forward) * s);
			var ss = SkillServantManager.current.pool.Get (servantId);
			ss.LoadConfig (GamePara.skillServant[servantId], para.charge, para.fromRole, para.skillId);
			ss.transform.SetParent (FightController.current.transform);
			ss.perfabId = servantId;
			ss.skillId = para.skillId;
			ss.transform.position = sc.transform.position;
			ss.MyStart (sc.owner);
			transforms.Add (ss.transform);
		}
		float t = 0;
		// t adds up fixed-tick lengths. Once it reaches time the servants stop being moved, but
		// they are not removed here.
		while (t < time) {
			yield return CzfFixedUpdateManager.wait;
			t += CzfFixedUpdateManager.deltaTime;
			for (int i = 0; i < count; i ++) {
				// Servants destroyed in the meantime compare equal to null in Unity and are
				// skipped.
				if (transforms [i] != null)
					transforms [i].Translate (speeds [i]);
			}
		}
	}
}
