/*
 * Handles collisions of the SkillCreated above sa in two ways. If the touched collider has an
 * EnergyBall and this unit sits under a SkillServant whose hp is at least the touched summon's,
 * the touched one is destroyed, the ball's energy goes to this summon's owner, and handling stops;
 * otherwise handling continues. Next, the touched HarmAble's owner is resolved to a role, and
 * unless that role is on this unit's team, target picks who receives the event. MyStart subscribes
 * MyTrigger to OnTrigger and MyStop removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 方向 非本方阵营单位进入触发；触发效果在自身
/// </summary>
public class Trigger1017 : TriggerBase
{
    //持续触发间隔；0表示单次触发
    public float interval;
    public SkillCreated sc;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] str = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        interval = System.Convert.ToSingle(str[0]);
    }

    public override void MyStart()
    {
        base.MyStart();
        sc = sa.GetComponentInParent<SkillCreated>();
        if (sc != null)
        {
            sc.OnTrigger += MyTrigger;
        }
        else
        {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null)
            {
                // The first log prints the result of the SkillCreated lookup; the second prints
                // the path and info of sa.
                Debug.LogError("只能挂载在单位上1:"+ sa.GetComponentInParent<SkillCreated>());
                Debug.LogError("只能挂载在单位上:"+ TrasformTool.GetPath(sa.transform)+ HashtableTool.ToJson(sa.info));
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (sc != null)
        {
            sc.OnTrigger -= MyTrigger;
        }
    }

    void MyTrigger(MyCollider2D collider)
    {
        if (collider.GetComponent<EnergyBall>() != null)
        {
            //碰到水晶
            EnergyBall energyBall = collider.GetComponent<EnergyBall>();
            SkillServant ss = (SkillServant)collider.owner;
            if (sc.GetComponentInParent<SkillServant>() != null)
            {
                //碰到另一个水晶；更大碎另一个
                SkillServant mySs = sc.GetComponentInParent<SkillServant>();
                // The hp values are compared with >=, so this unit wins ties: 5 against 5 destroys
                // the touched summon. With a lower hp, the code falls through to the normal
                // handling below.
                if (HashtableTool.GetVal<int>(mySs.info, "hp") >= HashtableTool.GetVal<int>(ss.info, "hp"))
                {
                    ss.MyDestroy(null, true);//碎掉
                    // The energy goes to this summon's owner, and the return skips the target
                    // dispatch.
                    FightController.current.ChangeEnergy(mySs.owner, energyBall.energy);
                    return;
                }
            }
        }

        //以下情况不触发：是可伤害对象；是自己；碰到的是非玩家
        HarmAble harmAble = collider.GetComponentInParent<HarmAble>();
        if (harmAble == null)
        {
            return;
        }
        //owner必须是RoleController或者SkillCreated
        RoleController role;
        // A SkillCreated owner is traced back to the role that owns it, so that role's team
        // decides the filter.
        if (harmAble.owner is RoleController)
        {
            role = (RoleController)harmAble.owner;
        }
        else if (harmAble.owner is SkillCreated)
        {
            role = ((SkillCreated)harmAble.owner).owner;
        }
        else
        {
            Debug.LogError("未知的可伤害目标" + collider.name);
            return;
        }
        // A null role passes this check, so a HarmAble whose SkillCreated has no owner still
        // fires.
        if (role != null && role.team == sc.GetTeam())
        {
            return;
        }

        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(sc, sc.charge, sc.skillId, sc.owner));
                break;
            case 1://触发器范围内第一个玩家或者道具
                Trigger(new TAEventPara(harmAble, sc.charge, sc.skillId, sc.owner));
                break;
            case 2://自己
                Trigger(new TAEventPara(sc.owner, sc.charge, sc.skillId, sc.owner));
                break;
            case 3://当前碰到的玩家
                // role is the resolved owner of what was hit, which may differ from the hit object
                // itself.
                Trigger(new TAEventPara(role, sc.charge, sc.skillId, sc.owner));
                break;
            case 4://敌方全体
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(sc.owner.team.otherTeam.GetAllRole().ToArray()), sc.charge, sc.skillId, sc.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
