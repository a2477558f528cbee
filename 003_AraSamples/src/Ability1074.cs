/*
 * Gives each target touched by the hosting skill object a set of servant buffs, and removes them
 * once the target leaves range. Execute rebuilds a target's buff list, replacing any existing one.
 * A coroutine on the skill object checks every 10 fixed ticks and strips targets that are out of
 * range. Stop ends the coroutine and destroys all remaining buffs.
 */
using UnityEngine;
using System.Collections;

public class Ability1074 : AbilityBase {

	public string[] servantIds;

	RoleController owner;
	SkillCreated servant;
	CzfCoroutine coro;

	/// <summary>
	/// Maps each target to the servants attached to it. Its list holds the targets in the order
	/// they were added.
	/// </summary>
	DList<MonoBehaviour, System.Collections.Generic.List<SkillServant>> buffs = new DList<MonoBehaviour, System.Collections.Generic.List<SkillServant>>(0);

	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split ('|');
		servantIds = aa[0].Split(',');
	}
	// 收回范围				20000	“范围600	200“	删除脱离范围的目标身上加持的加成效果
	// 13407/26176法师-芙蕾雅	喷火器	升级效果	13305	提升武器伤害距离	黄色+200	1	黄色	脱离范围效果删除

	public override void MyStart () {
		base.MyStart ();
		servant = sa.GetComponentInParent<SkillCreated> ();
		if (servant == null || servant.owner == null) {
			Debug.LogError ("挂载错误");
			return;
		}
		owner = servant.owner;
		coro = MonoBehaviourTool.StartCzfTask (servant, MyTask ());
	}

	public override void Execute (TAEventPara para) {
		base.Execute (para);
		MonoBehaviour mono = para.target;
		// Executing again on the same target destroys the previous buffs first, so the target does
		// not carry two sets from this ability.
		var ss = buffs [mono];
		if (ss != null) {
			RemoveBuff (ss);
			buffs.Remove (mono);
		}
		ss = new System.Collections.Generic.List<SkillServant>();
		foreach (var servantId in servantIds) {
			var o = SkillServantManager.current.ServantAddToTarget (servantId, owner, mono, para.charge, para.skillId, true);
			ss.Add (o);
		}
		buffs.Add (mono, ss);
	}

	System.Collections.IEnumerator MyTask () {
		while (true) {
			int i = 0;
			while (i < 10) {
				yield return CzfFixedUpdateManager.wait;
				i++;
			}
			for (int j = 0; j < buffs.list.Count; j++) {
				var mono = buffs.list [j];
				if (!servant.CheckInRange (mono)) {
					RemoveBuff (buffs[mono]);
					buffs.RemoveAt (mono, j);
					servant.RemoveCheck (mono);
					// Stepping back after the removal keeps the next target from being skipped.
					j--;
				}
			}
		}
	}

	public override string ToString () {
		return buffs.list.ToJson ();
	}

	void RemoveBuff (System.Collections.Generic.List<SkillServant> list) {
		if (list == null)
			return;
		foreach (var ss in list) {
			// Servants that were already destroyed elsewhere are left alone.
			if (ss != null && !ss.isDestory)
				ss.MyDestroy (owner, true);
		}
	}

	public override void MyStop () {
		base.MyStop ();
		MonoBehaviourTool.StopCzfTask (servant, coro);
		for (int i = 0; i < buffs.list.Count; i ++) {
			var mono = buffs.list [i];
			RemoveBuff (buffs[mono]);
		}
		buffs.Clear ();
	}

}
