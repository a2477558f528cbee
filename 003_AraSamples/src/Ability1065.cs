/*
 * While active, hooks the arrow-fired event of a role. On each arrow, with a configured chance, it
 * invokes the hosting servant's OnAttack and fires up to count extra arrows of a configured type,
 * one at each living enemy. "abilitynumber" is rate|count|arrowId.
 */
using UnityEngine;
using System.Collections;

public class Ability1065 : AbilityBase {

	public float rate; // 触发概率
	public int count; // 触发数量 
	public string arrowId; // 箭矢类型

	RoleController role;//  attacker
	SkillServant ss;
	public override void LoadConfig(Hashtable config) {
		base.LoadConfig (config);
		var aa = HashtableTool.GetVal<string> (config, "abilitynumber").Split ('|');
		rate = System.Convert.ToSingle (aa[0]);
		count = System.Convert.ToInt32 (aa[1]);
		arrowId = System.Convert.ToString (aa[2]);
	}

	// 在身上挂词缀 每次发出箭矢出触发右侧  目标
	public override void Execute (TAEventPara para) {
		base.Execute (para);
		ss = sa.GetComponentInParent<SkillServant>();

		SkillCreated sc;
		CheckTarget (para.target, out sc, out role);
		if (role != null) {
			// Removing the handler before adding it keeps a repeated Execute from subscribing it
			// twice.
			role.OnAttackArrow -= AttackArrow;
			role.OnAttackArrow += AttackArrow;
		} else {
			Debug.LogError ("目标错误:" + TrasformTool.GetPath (para.target.transform) + HashtableTool.ToJson (sa.info, 0));
		}
	}

	void AttackArrow (SkillArrow _arrow) {
		// rate is a percentage: with rate 30, a roll above 30 skips this arrow.
		if (FightController.Rand (0, 100) > rate) {
			return;
		}
		if (ss.OnAttack != null) {
			ss.OnAttack (_arrow.target);
		}
		var tarRoles = role.team.otherTeam.GetAllRole ();
		int fired = 0;
		foreach (var tarRole in tarRoles) {
			if (tarRole.death)
				continue;
			// Enemies are taken in GetAllRole order, so with count 2 and four living enemies only
			// the first two are targeted.
			if (fired >= count)
				break;
			fired++;
			var arrow = SkillArrowManager.current.GetArrow (arrowId, ss.charge, ss.skillId, role);
			arrow.Init (role, ss.attackPos.position, tarRole.transform.position);
			arrow.MyStart (role);
		}
	}

	public override void MyStop () {
		base.MyStop ();
		if (role != null) {
			role.OnAttackArrow -= AttackArrow;
		}
	}
}
