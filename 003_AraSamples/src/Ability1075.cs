/*
 * Sets the used flag of a target skill object's or role's collider to false while active, and back
 * to true on stop.
 */
using UnityEngine;

public class Ability1075 : AbilityBase {

	//16039/32232	皮卡丘-汉密尔顿	可充能爆炸	升级效果：12904	爆炸提升为X%   12904|1500      红色	在可充能释放爆炸时链接的无人机钉刺届效果无法对目标造成伤害

	SkillCreated sc;
	RoleController role;
	public override void Execute (TAEventPara para) {
		base.Execute (para);
		if (para.target is SkillCreated) {
			sc = (SkillCreated)para.target;
			// A skill object that has no collider is left as it is.
			if (sc.myCollider != null) {
				sc.myCollider.used = false;
			}
		} else if (para.target is RoleController) {
			role = (RoleController)para.target;
			role.myCollider.used = false;
		} else {
			Debug.LogError ("未知类型:" + TrasformTool.GetPath (para.target.transform));
		}
	}

	public override void MyStop () {
		base.MyStop ();
		if (sc!=null && sc.myCollider != null) {
			sc.myCollider.used = true;
		}
		if (role != null) {
			role.myCollider.used = true;
		}
	}
}
