/*
 * Counts the uses of skill skillid by the owner of the summon above sa, and fires once that count
 * reaches count. MyStart caches the summon's owner and subscribes to its OnAttack, and MyStop
 * unsubscribes from that same cached role. useCount is never reset, so after reaching count every
 * later matching use fires again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 我方释放特定技能超过指定次数后，召唤物触发效果
/// </summary>
public class Trigger1016 : TriggerBase
{
    //技能id
    public int skillid;
    //触发次数
    public int count;

    SkillServant servant;
    RoleController role;
    int useCount;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] str = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        // triggernumber needs at least two '|' segments: the skill id first, then the required
        // count. For example, '101|3' fires on the third use of skill 101.
        skillid = System.Convert.ToInt32(str[0]);
        count = System.Convert.ToInt32(str[1]);
    }

    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null)
        {
            // The role is cached so that MyStop unsubscribes from the same role it subscribed to.
            role = servant.owner;
            role.OnAttack += MyTrigger;
        }
        else
        {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null)
            {
                Debug.LogError("只能挂载在召唤物上");
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if(role != null)
        {
            role.OnAttack -= MyTrigger;
        }
    }
    void MyTrigger(Skill skill,Vector2 target)
    {
        if (skill.skillId == skillid)
        {
            useCount++;
            // With count 0 or 1, the first matching use already fires.
            if(useCount >= count)
            {
                MyTriggerTask(role);
            }
        }
    }
    void MyTriggerTask(RoleController role)
    {

        // Here target is the inherited configuration field. The Vector2 parameter named target
        // exists only inside MyTrigger.
        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(servant, servant.charge, servant.skillId, servant.owner));
                break;
            case 1://触发器范围内第一个玩家或者道具
                Debug.LogError("没有目标1");
                break;
            case 2:
                Trigger(new TAEventPara(role, servant.charge, servant.skillId, servant.owner));
                break;
            case 3://敌方
                Trigger(new TAEventPara(role.team.otherTeam.GetRole(), servant.charge, servant.skillId, servant.owner));
                break;
            case 4://敌方全体
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(role.team.otherTeam.GetAllRole().ToArray()), servant.charge, servant.skillId, servant.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
