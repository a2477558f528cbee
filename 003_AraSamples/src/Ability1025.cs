/*
 * Takes over the flight of the arrow above the event target, so each fly step steers it toward the
 * current position of sa. Execute checks that sa sits under a SkillCreated and then adds Fly to
 * the arrow's OnFly. Fly moves and rotates the arrow on every step, and falls back to
 * SkillArrow.Fly0 once sa or its GameObject is gone.
 */
using UnityEngine;

/// <summary>
/// 令箭矢的方向永远指向自己
/// </summary>
public class Ability1025 : AbilityBase
{
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        var parent = sa.GetComponentInParent<SkillCreated>();
        if (parent == null)
        {
            Debug.LogError("挂载错误");
            return;
        }
        var arrow = para.target.GetComponentInParent<SkillArrow>();
        if (arrow != null)
        {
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
    private float Fly(SkillArrow arrow, float deltaTime)
    {
        if (sa != null && sa.gameObject != null)
        {
            // Velocity is rebuilt on every step from the arrow toward sa at the fixed
            // GamePara.arrowSpeed, so the path bends as sa moves.
            arrow.nowSpeed = (sa.transform.position - arrow.transform.position).normalized * GamePara.arrowSpeed;

            Vector3 deltaDis = arrow.nowSpeed * deltaTime;

            Vector3 pos = arrow.transform.position + deltaDis;
            arrow.transform.position = pos;
            arrow.transform.rotation = QuaternionTool.SetZ(Quaternion.identity, -VectorTool.GetAngle(Vector2.right, arrow.nowSpeed));

            // Returns the distance covered this step; e.g. a speed of 10 and a deltaTime of 0.02
            // give 0.2.
            return deltaDis.magnitude;
        }
        return SkillArrow.Fly0(arrow, deltaTime);
    }
}
