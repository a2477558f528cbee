/*
 * Attaches a configured list of servants to the role or servant that triggered the ability, using
 * the owner, charge and skill id of the parent SkillCreated. Without repeat, nothing is attached
 * when the target's buff holder already has a servant with any of the listed prefab ids. Ids that
 * are empty, or "none" or "null" in any letter case, are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 触发创建
/// 参数1:servantIds
/// 参数2：可重复创建
/// </summary>
public class Ability1165 : AbilityBase
{
    public List<string> servantids;
    private bool canRepeart;

    public Ability1165()
    {
    }

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        string[] para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        // The first '|' parameter is a comma-separated list of servant ids; the second enables
        // repeat attaching.
        var str = para.GetArrayElement(0, string.Empty);
        servantids = new List<string>(str.Split(','));
        canRepeart = para.GetArrayElement(1, false);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        SkillCreated sc = sa.GetComponentInParent<SkillCreated>();
        if (sc == null)
        {
            Debug.Log("Ability1165:挂载对象错误");
            return;
        }
        if (para.target == null)
        {
            return;
        }
        List<MonoBehaviour> mbs = new List<MonoBehaviour>();
        if (!canRepeart)
        {
            SkillServant oldServant = null;
            RoleController oldRole = null;
            SkillServant oldSkillServant = null;
            //检查是否已经挂载
            if ((oldRole = para.target.GetComponentInParent<RoleController>()) != null)
            {
                var servants = oldRole.buffParent.GetComponentsInChildren<SkillServant>();
                if (servants.Length > 0)
                {
                    foreach (var item in servants)
                    {
                        // A match on any one listed id blocks all of them, including ids not yet
                        // attached.
                        if (servantids.Contains(item.perfabId))
                        {
                            oldServant = item;
                            break;
                        }
                    }
                }
            }
            //检查是否已经挂载
            else if ((oldSkillServant = para.target.GetComponent<SkillServant>()) != null)
            {
                var servants = oldSkillServant.buffParent.GetComponentsInChildren<SkillServant>();
                if (servants.Length > 0)
                {
                    foreach (var item in servants)
                    {
                        if (servantids.Contains(item.perfabId))
                        {
                            oldServant = item;
                            break;
                        }
                    }
                }
            }
            // mbs ends up with at most one entry, the single resolved target, or none when an
            // attachment already exists or no target type matched.
            if (oldServant == null)
            {
                if (oldRole != null)
                {
                    mbs.Add(oldRole);
                }
                else if (oldSkillServant != null)
                {
                    mbs.Add(oldSkillServant);
                }
            }
        }
        else
        {
            RoleController role = null;
            SkillServant created = null;
            if ((role = para.target.GetComponentInParent<RoleController>()) != null)
            {
                mbs.Add(role);
            }
            else if ((created = para.target.GetComponent<SkillServant>()) != null)
            {
                mbs.Add(created);
            }
        }
        foreach (var mb in mbs)
        {
            foreach (var servantid in servantids)
            {
                // The comparison uses ToLower, so "None" and "NULL" are skipped as well.
                if (string.IsNullOrEmpty(servantid) || servantid.ToLower() == "none" || servantid.ToLower() == "null")
                {
                    continue;
                }
                SkillServantManager.current.ServantAddToTarget(servantid, sc.owner, mb, sc.charge, sc.skillId);
            }
        }
    }
}
