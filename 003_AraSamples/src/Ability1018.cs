/*
 * Turns a SkillArrow target into one that belongs to the enclosing SkillCreated's owner. It swaps
 * which floor sides the arrow's collider ignores and retargets it at the other team's role. It
 * then turns the arrow around and restarts it. Arrows with the excluded name are left as they are.
 */
using UnityEngine;
/// <summary>
/// 把物体转换为子弹
/// </summary>
public class Ability1018 : AbilityBase {
    public override void Execute(TAEventPara para) {
        base.Execute(para);
        SkillCreated sc = sa.GetComponentInParent<SkillCreated>();

        if (sc == null) {
            Debug.LogError("只能挂在目标上");
            return;
        }

        if (para.target is SkillArrow) {//目标必须是SA类型
            SkillArrow arrow = (SkillArrow)para.target;
            if (arrow.name != "JS_80003") {//不能修改奇美拉
                arrow.owner = sc.owner;

                //修改目标阵营
                bool temp = arrow.myCollider.ignoreLeftFloor;
                // Swapping the two ignore flags flips which side's floor the arrow passes through.
                arrow.myCollider.ignoreLeftFloor =
                    arrow.myCollider.ignoreRightFloor;
                arrow.myCollider.ignoreRightFloor = temp;

                arrow.target = sc.owner.team.otherTeam.GetRole().harmAble.transform.position;
                //方向
                arrow.transform.Rotate(0, 180, 0);
                // Stopping before starting has the arrow run its start again with the new owner.
                arrow.MyStop();
                arrow.MyStart(sc.owner);
            }
        }
        else {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }
}
