/*
 * Makes a SkillArrow home in on the nearest role of the enclosing owner's opposing team by adding
 * Fly to the arrow's OnFly delegate. Each call picks a new target when the current one is missing
 * or unused, and steers the velocity straight at it at GamePara.arrowSpeed. It then moves the
 * arrow and returns the distance travelled. MyStop removes the handler again.
 */
using UnityEngine;
/// <summary>
/// 跟踪目标
/// </summary>
public class Ability1022 : AbilityBase {
    SkillCreated parent;

    SkillArrow arrow;

    MyCollider2D roleTarget;

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        parent = sa.GetComponentInParent<SkillCreated>();

        if (parent == null) {
            Debug.LogError("挂载错误");
            return;
        }

        if (para.target is SkillArrow) {//目标必须是SA类型
            arrow = (SkillArrow)para.target;
            // An existing handler only triggers a log; this one is added alongside it.
            if (arrow.OnFly != null) {
                Debug.LogError("箭矢上重复绑定改变轨迹效果!!!");
            }
            arrow.OnFly += new CzfFun<SkillArrow, float, float>(Fly);
        }
        else {
            Debug.LogError("目标不是箭矢");
        }
    }

    float Fly(SkillArrow arrow, float deltaTime) {
        //找人
        if (roleTarget == null || roleTarget.gameObject == null || roleTarget.used == false) {
            RoleController roleCtrl = parent.owner.team.otherTeam.GetNearRole(arrow.transform.position);
            if (roleCtrl != null) {
                roleTarget = roleCtrl.harmAble.GetComponent<MyCollider2D>();
            }
            else {
                roleTarget = null;
            }
        }

        //跟踪
        if (roleTarget != null && roleTarget.gameObject != null && roleTarget.used == true) {
            // With no target the previous velocity is kept, so the arrow carries straight on.
            arrow.nowSpeed = (roleTarget.transform.position - arrow.transform.position).normalized * GamePara.arrowSpeed;
        }

        Vector3 _addV = arrow.nowSpeed * deltaTime;
        Vector3 arrowPos = arrow.transform.position + _addV;
        arrow.transform.position = arrowPos;
        // The z rotation follows the heading angle measured from the right vector.
        arrow.transform.rotation = QuaternionTool.SetZ(Quaternion.identity, -VectorTool.GetAngle(Vector2.right, arrow.nowSpeed));
        // For example, speed 10 and deltaTime 0.02 move the arrow 0.2 and return 0.2.
        return _addV.magnitude;
    }

    public override void MyStop() {
        base.MyStop();
        if (arrow != null) {
            // A new delegate for the same method and instance compares equal, so this removes the
            // one added in Execute.
            arrow.OnFly -= new CzfFun<SkillArrow, float, float>(Fly);
        }
    }
}
