/*
 * Fires when the summon above sa is added to a target, which it reports through OnAddToTarget.
 * MyStart subscribes to that event and MyStop unsubscribes. Only target 1 (the MonoBehaviour
 * passed with the event) and target 5 (every role on the summon owner's team) are handled; any
 * other value is logged.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 召唤物加载：需要注意加载的时候RoleController-harmAble是null；不是null要报错 召唤物释放者；尽量使用SkillCreated
/// </summary>
public class Trigger1013 : TriggerBase
{
    SkillServant servant;
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null)
        {
            servant.OnAddToTarget += MyTrigger;
        }
        else
        {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null)
            {
                Debug.LogError("Trigger1013 只能挂载在召唤物上" + TrasformTool.GetPath(sa.transform) + HashtableTool.ToJson(sa.info));
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            servant.OnAddToTarget -= MyTrigger;
        }
    }
    /// <summary>
    /// The parameter hides the inherited target field. The switch therefore reads this.target for
    /// the configured choice, while case 1 passes on the parameter.
    /// </summary>
    void MyTrigger(MonoBehaviour target)
    {
        switch (this.target)
        {
            case 1://触发器范围内第一个玩家或者道具
                Trigger(new TAEventPara(target, servant.charge, servant.skillId, servant.owner));
                break;
            case 5:
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(servant.owner.team.GetAllRole().ToArray()), servant.charge, servant.skillId, servant.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + this.target);
                break;
        }
    }
}
