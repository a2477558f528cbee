/*
 * Fires this trigger when the SkillServant's owner role raises OnSCStart for a SkillCreated whose
 * info "id" is in a configured list. LoadConfig must run before MyStart so that the list exists.
 * MyStart finds the servant and its owner and subscribes; MyStop unsubscribes. The target value
 * chooses who receives the event: the owner, the created skill, one role of the other team, or
 * every role of either team.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Trigger1030 : TriggerBase
{
    /// <summary>
    /// Accepted skill ids. They come from the first '|' segment of "triggernumber", split on
    /// commas. Entries are trimmed only when compared, so a stored " 102" still matches an id of
    /// "102".
    /// </summary>
    public List<string> ids;
    RoleController role;
    SkillServant servant;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // Example: "101, 102|7" gives a first segment of "101, 102", so ids holds "101" and "
        // 102". Text after the first '|' is not read here.
        string str = HashtableTool.GetVal<string>(config, "triggernumber");
        string[] strs = str.Split('|');

        string s = Convert.ToString(strs[0]);
        ids = new List<string>(s.Split(','));
    }

    public override void MyStart()
    {
        base.MyStart();

        servant = sa.GetComponentInParent<SkillServant>();
        // The role is only set through a servant, so whenever the role is non-null, the servant
        // used later in MyTrigger is non-null as well.
        role = servant != null ? servant.owner : null;
        if (role != null)
        {
            // Removing before adding keeps one subscription if MyStart runs again without MyStop
            // in between.
            role.OnSCStart -= MyTrigger;
            role.OnSCStart += MyTrigger;
        }
        else
        {
            // With no owner role, an error is logged only when no SkillAffixManager exists above
            // either. Under an affix manager, the trigger stays unsubscribed without logging.
            SkillAffixManager skillAffixManager = sa.GetComponentInParent<SkillAffixManager>();
            if (skillAffixManager == null)
            {
                Debug.LogError("只能挂载在英雄上" + TrasformTool.GetPath(sa.transform) + HashtableTool.ToJson(sa.info));
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (role != null)
        {
            role.OnSCStart -= MyTrigger;
        }
    }

    void MyTrigger(SkillCreated sc)
    {

        bool flag = false;
        string id = HashtableTool.GetVal<string>(sc.info, "id");
        // A linear search stops at the first match. An empty ids list never matches, so nothing
        // fires.
        for (int i = 0; i < ids.Count; i++)
        {
            string s = ids[i].Trim();
            if (id == s)
            {
                flag = true;
                break;
            }
        }
        if (!flag)
        {
            return;
        }

        // Cases 0 and 2 both send the owner role. Case 3 sends the single role that GetRole
        // returns for the opposing team. Cases 4 and 5 send one group event covering every role of
        // the opposing team or of the owner's own team.
        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(role, servant.charge, servant.skillId, role));
                break;
            case 1:
                Trigger(new TAEventPara(sc, servant.charge, servant.skillId, role));
                break;
            case 2:
                Trigger(new TAEventPara(role, servant.charge, servant.skillId, role));
                break;
            case 3:
                {
                    Trigger(new TAEventPara(role.team.otherTeam.GetRole(), servant.charge, servant.skillId, role));
                }
                break;
            case 4:
                {
                    TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(role.team.otherTeam.GetAllRole().ToArray()), servant.charge, servant.skillId, role));
                }
                break;
            case 5:
                {
                    TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(role.team.GetAllRole().ToArray()), servant.charge, servant.skillId, role));
                }
                break;

            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
