/*
 * Switches the targeted arrow to straight-line flight toward its target point. Execute requires sa
 * to be under a SkillCreated and the target to be a SkillArrow. It sets lineFly, fixes nowSpeed
 * once toward arrow.target at GamePara.arrowSpeed, and registers Fly on OnFly; MyStop unregisters
 * it.
 */
using DG.Tweening;

using UnityEngine;
public class Ability1038 : AbilityBase
{
    private SkillCreated parent;
    private SkillArrow arrow;

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        parent = sa.GetComponentInParent<SkillCreated>();
        if (parent == null)
        {
            Debug.LogError("挂载错误");
            return;
        }

        if (para.target is SkillArrow)
        {
            arrow = (SkillArrow)para.target;
            arrow.lineFly = true;
            if (arrow.OnFly != null)
            {
                Debug.LogError("箭矢上重复绑定改变轨迹效果!!!");
            }
            // Removing first keeps this handler from being registered twice when Execute runs
            // again.
            arrow.OnFly -= Fly;
            arrow.OnFly += Fly;
            // Direction is computed only here, so the arrow keeps this heading for the rest of its
            // flight.
            arrow.nowSpeed = ((Vector3)arrow.target - arrow.transform.position).normalized * GamePara.arrowSpeed;
        }
        else
        {
            Debug.LogError("目标不是箭矢");
        }
    }

    private float Fly(SkillArrow arrow, float deltaTime)
    {
        Vector3 deltaDis = arrow.nowSpeed * deltaTime;
        var pos = arrow.transform.position + deltaDis;
        arrow.transform.position = pos;
        arrow.transform.rotation = QuaternionTool.SetZ(Quaternion.identity, -VectorTool.GetAngle(Vector2.right, arrow.nowSpeed));
        // Returns the distance moved this step; e.g. a speed of 10 over 0.02 seconds gives 0.2.
        return deltaDis.magnitude;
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
