/*
 * Fires the configured effect when the summon above sa collides with an enemy role or, unless
 * onlyRole is set, an enemy summon. MyStart finds that SkillServant and subscribes MyTrigger to
 * its OnTrigger, and MyStop removes the same handler, so the two calls must pair. Each collision
 * is filtered by owner type and team. target then picks either the summon itself or the struck
 * HarmAble as the event receiver.
 */
using System.Collections;
using UnityEngine;
///<summary>
///召唤物碰撞触发
///</summary>
public class Trigger1008 : TriggerBase
{
    SkillServant servant;
    //只能触发玩家或者是加血道具
    bool onlyRole;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] str = HashtableTool.GetVal<string>(config, "triggernumber").Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
        // Takes the next element of the split triggernumber into onlyRole, with false as the
        // fallback. RemoveEmptyEntries drops blank segments before that.
        str.GetNextElement(out onlyRole, false);
    }

    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null)
        {
            servant.OnTrigger += MyTrigger;
        }
        else
        {
            // With no summon parent, the error is logged only when no SkillAffixManager is above
            // either. Under an affix manager the trigger stays silent and unsubscribed.
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null)
            {
                Debug.LogError("Trigger1007 只能挂载在召唤物上");
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            servant.OnTrigger -= MyTrigger;
        }
    }
    void MyTrigger(MyCollider2D collider)
    {
        HarmAble harmAble;
        if (collider.owner is RoleController)
        {
            RoleController role = (RoleController)collider.owner;
            if (role.team == servant.GetTeam())
            {
                return;//碰撞到自己
            }
            harmAble = role.harmAble;
        }
        else if (onlyRole == false && collider.owner is SkillServant)
        {
            // This local hides the field. The team check compares the struck summon against
            // this.servant, and summons of type 0 are skipped.
            SkillServant servant = (SkillServant)collider.owner;
            if (servant.type == 0 || servant.GetTeam() == this.servant.GetTeam())
            {
                return;//碰撞到加血道具或者碰撞到自己是不触发的
            }
            harmAble = servant.harmAble;
        }
        else if (onlyRole == false && collider.owner is SkillArrow)
        {
            return;//碰撞到箭不触发
        }
        else if (onlyRole == false)
        {
            Debug.LogError("未知的可伤害目标" + TrasformTool.GetPath(collider.transform));
            return;
        }
        else
        {
            return;
        }


        // harmAble is always assigned here, because every other branch above returns.
        switch (target)
        {
            case 0://召唤物
                Trigger(new TAEventPara(servant, servant.charge, servant.skillId, servant.owner));
                break;
            case 1://触发器范围内第一个玩家或者道具
                Trigger(new TAEventPara(harmAble, servant.charge, servant.skillId, servant.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
