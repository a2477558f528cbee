/*
 * Carries the arguments of one triggered ability event for a single target, and builds such
 * entries for a list of targets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TriggerArgs  翻译为触发器事件的参数
/// </summary>
public class TAEventPara
{
    //事件执行目标，用于Ability.Execute的参数
    public MonoBehaviour target;
    //蓄力
    public float charge;
    public int skillId;
    public RoleController fromRole;

    public TAEventPara(MonoBehaviour target, float charge, int skillId, RoleController fromRole)
    {
        this.target = target;
        this.charge = charge;
        this.skillId = skillId;
        this.fromRole = fromRole;
    }

    /// <summary>
    /// Makes one entry per target in list order, all sharing the same charge, skillId and fromRole;
    /// an empty list gives an empty result.
    /// </summary>
    public static List<TAEventPara> GetList(List<MonoBehaviour> targets, float charge, int skillId, RoleController fromRole)
    {
        List<TAEventPara> paras = new List<TAEventPara>();
        foreach (MonoBehaviour target in targets)
        {
            TAEventPara para = new TAEventPara(target, charge, skillId, fromRole);
            paras.Add(para);
        }
        return paras;
    }
}
