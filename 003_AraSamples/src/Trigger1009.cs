/*
 * Fires the configured effect when the arrow above sa explodes. MyStart hooks MyTrigger to the
 * arrow's OnBoom and MyStop unhooks it. target picks the arrow, its owner, one enemy role or the
 * whole enemy team.
 */
using System.Collections.Generic;

///<summary>
///箭爆炸效果触发器
///</summary>
public class Trigger1009 : TriggerBase
{
    SkillArrow arrow;
    public override void MyStart()
    {
        base.MyStart();
        arrow = sa.GetComponentInParent<SkillArrow>();
        if (arrow != null)
        {
            // Removing before adding keeps the handler subscribed only once, even if MyStart runs
            // again on the same arrow.
            arrow.OnBoom -= MyTrigger;
            arrow.OnBoom += MyTrigger;
            // Writes canboom = 1 into the arrow's info table when the trigger attaches.
            arrow.info["canboom"] = 1;
        }
        else
        {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null)
            {
                UnityEngine.Debug.LogError("Trigger1009 只能挂载在箭上" + TrasformTool.GetPath(sa.transform));
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (arrow != null)
        {
            arrow.OnBoom -= MyTrigger;
        }
    }

    void MyTrigger()
    {
        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(arrow, arrow.charge, arrow.skillId, arrow.owner));
                break;
            case 1://触发器范围内第一个玩家或者道具
                // An explosion has no touched collider to choose from, so target 1 is logged as
                // undefined instead of firing.
                UnityEngine.Debug.LogError("未定义的target:" + target);
                break;
            case 2://自己
                Trigger(new TAEventPara(arrow.owner, arrow.charge, arrow.skillId, arrow.owner));
                break;
            case 3://敌方
                Trigger(new TAEventPara(arrow.owner.team.otherTeam.GetRole(), arrow.charge, arrow.skillId, arrow.owner));
                break;
            case 4://敌方全体
                // The enemy roster is copied into a List<MonoBehaviour> so it can be passed to
                // GetList. The result goes to TriggerGroup.
                TriggerGroup(TAEventPara.GetList(new List<UnityEngine.MonoBehaviour>(arrow.owner.team.otherTeam.GetAllRole().ToArray()), arrow.charge, arrow.skillId, arrow.owner));
                break;
            default:
                UnityEngine.Debug.LogError("未定义的target:" + target);
                break;
        }
    }

}
