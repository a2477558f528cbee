/*
 * Replaces a SkillArrow's flight by adding Fly to its OnFly. Each call heads the arrow at
 * GamePara.arrowSpeed toward a target from the other team found by GetNearTarget, aiming at a
 * role's harmAble position. It then moves and rotates the arrow and returns the distance covered.
 * MyStop removes Fly.
 */
using UnityEngine;
public class Ability1053 : AbilityBase
{
    SkillCreated parent;
    SkillArrow arrow;
    MonoBehaviour target;
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        parent = sa.GetComponentInParent<SkillCreated>();
        if (parent == null) { Debug.LogError("挂载错误"); return; }
        if (para.target is SkillArrow)
        {
            arrow = (SkillArrow)para.target;
            // A handler already on OnFly is only reported, and Fly is still added beside it.
            if (arrow.OnFly != null)
            {
                Debug.LogError("箭矢上重复绑定改变轨迹效果!!!");
            }
            arrow.OnFly += Fly;
        }
        else
        {
            Debug.LogError("目标不是箭矢");
        }
    }
    float Fly(SkillArrow arrow, float deltaTime)
    {
        // The target is looked up again on every call, so it can change during flight.
        target = parent.owner.team.otherTeam.GetNearTarget(arrow.transform.position, 3);
        var pos = target.transform.position;
        if (target is RoleController)
        {
            pos = ((RoleController)target).harmAble.transform.position;
        }
        arrow.nowSpeed = (pos - arrow.transform.position).normalized * GamePara.arrowSpeed;
        var aaa = arrow.nowSpeed * deltaTime;
        arrow.transform.position = arrow.transform.position + (Vector3)aaa;
        arrow.transform.rotation = Quaternion.identity.SetZ(-VectorTool.GetAngle(Vector3.right, (Vector3)arrow.nowSpeed));
        return aaa.magnitude;
    }

    public override void MyStop()
    {
        base.MyStop();
        if (arrow != null)
        {
            arrow.OnFly -= Fly;
        }
    }
}
