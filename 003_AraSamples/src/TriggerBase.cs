/*
 * Base of the configurable ability triggers. Create picks a subclass from the config's triggerid,
 * attaches the SkillAffix and loads the config. Subclasses extend LoadConfig, MyStart and MyStop
 * and report results through Trigger and TriggerGroup, which raise the events listeners subscribe
 * to. CheckTarget works out which skill and role a target belongs to, and the two Get methods
 * return the bound handlers.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;


/// <summary>
/// 能力触发器
/// </summary>
[Serializable]
public class TriggerBase {
    // 具体配置
    public Hashtable config;
    /// <summary>
    /// 触发结果作用对象
    /// </summary>
    public int target;
    /// <summary>
    /// 当前能力的名字
    /// </summary>
    public string name;
    /// <summary>
    /// 被挂载的对象
    /// </summary>
    public SkillAffix sa;

    /// <summary>
    /// 脚本是否已经被开启了
    /// </summary>
    private bool started;

    /// <summary>
    /// 触发分组事件
    /// </summary>
    public event CzfEvent<List<TAEventPara>> OnTriggerGroup;
    /// <summary>
    /// 触发事件
    /// </summary>
    public event CzfEvent<TAEventPara> OnTrigger;

    private static Dictionary<string, int> tt;

    /// <summary>
    /// Maps each id from CF_1001 to CF_1040 to its class; for example, "CF_1040" gives a
    /// Trigger1040.
    /// </summary>
    public static TriggerBase Create(Hashtable config, SkillAffix sa) {
        TriggerBase triggerBase;
        string triggerid = HashtableTool.GetVal<string>(config, "triggerid");
        switch (triggerid) {
            case "CF_1001":
                triggerBase = new Trigger1001();
                break;
            case "CF_1002":
                triggerBase = new Trigger1002();
                break;
            case "CF_1003":
                triggerBase = new Trigger1003();
                break;
            case "CF_1004":
                triggerBase = new Trigger1004();
                break;
            case "CF_1005":
                triggerBase = new Trigger1005();
                break;
            case "CF_1006":
                triggerBase = new Trigger1006();
                break;
            case "CF_1007":
                triggerBase = new Trigger1007();
                break;
            case "CF_1008":
                triggerBase = new Trigger1008();
                break;
            case "CF_1009":
                triggerBase = new Trigger1009();
                break;
            case "CF_1010":
                triggerBase = new Trigger1010();
                break;
            case "CF_1011":
                triggerBase = new Trigger1011();
                break;
            case "CF_1012":
                triggerBase = new Trigger1012();
                break;
            case "CF_1013":
                triggerBase = new Trigger1013();
                break;
            case "CF_1014":
                triggerBase = new Trigger1014();
                break;
            case "CF_1015":
                triggerBase = new Trigger1015();
                break;
            case "CF_1016":
                triggerBase = new Trigger1016();
                break;
            case "CF_1017":
                triggerBase = new Trigger1017();
                break;
            case "CF_1018":
                triggerBase = new Trigger1018();
                break;
            case "CF_1019":
                triggerBase = new Trigger1019();
                break;
            case "CF_1020":
                triggerBase = new Trigger1020();
                break;
            case "CF_1021":
                triggerBase = new Trigger1021();
                break;
            case "CF_1022":
                triggerBase = new Trigger1022();
                break;
            case "CF_1023":
                triggerBase = new Trigger1023();
                break;
            case "CF_1024":
                triggerBase = new Trigger1024();
                break;
            case "CF_1025":
                triggerBase = new Trigger1025();
                break;
            case "CF_1026":
                triggerBase = new Trigger1026();
                break;
            case "CF_1027":
                triggerBase = new Trigger1027();
                break;
            case "CF_1028":
                triggerBase = new Trigger1028();
                break;
            case "CF_1029":
                triggerBase = new Trigger1029();
                break;
            case "CF_1030":
                triggerBase = new Trigger1030();
                break;
            case "CF_1031":
                triggerBase = new Trigger1031();
                break;
            case "CF_1032":
                triggerBase = new Trigger1032();
                break;
            case "CF_1033":
                triggerBase = new Trigger1033();
                break;
            case "CF_1034":
                triggerBase = new Trigger1034();
                break;
            case "CF_1035":
                triggerBase = new Trigger1035();
                break;
            case "CF_1036":
                triggerBase = new Trigger1036();
                break;
            case "CF_1037":
                triggerBase = new Trigger1037();
                break;
            case "CF_1038":
                triggerBase = new Trigger1038();
                break;
            case "CF_1039":
                triggerBase = new Trigger1039();
                break;
            case "CF_1040":
                triggerBase = new Trigger1040();
                break;
            default:
                // An unknown id returns a bare TriggerBase with no sa and no loaded config, so its
                // name is null and its target 0. TriggerBase itself never raises its events.
                Debug.LogWarning("未定义的触发器:" + HashtableTool.GetVal<string>(config, "triggerid"));
                return new TriggerBase();
        }
        // sa is set before LoadConfig so that a subclass's LoadConfig can already use it.
        triggerBase.sa = sa;
        // LoadConfig is virtual, so this call also runs the subclass's own parsing.
        triggerBase.LoadConfig(config);
        return triggerBase;
    }

    /// <summary>
    /// Trigger1040's override calls this first, so config, name and target are set before its own
    /// parsing.
    /// </summary>
    public virtual void LoadConfig(Hashtable config) {
        this.config = config;
        // name holds the trigger id itself, for example "CF_1040".
        name = HashtableTool.GetVal<string>(config, "triggerid");
        //0.技能自身 1.技能对象 2.使用者 3.对方英雄 4.对方所有 5.己方所有 6.距离最近的敌方 7.我方基底 8.敌方基底
        target = HashtableTool.GetVal<int>(config, "target", 0);
    }

    /// <summary>
    /// A second start only logs an error; it neither throws nor returns early, and started stays
    /// true.
    /// </summary>
    public virtual void MyStart() {
        if (started) {
            Debug.LogError("重复启动");
        }
        started = true;
    }

    /// <summary>
    /// Clearing the flag keeps a later MyStart from being reported as a repeat.
    /// </summary>
    public virtual void MyStop() {
        started = false;
    }

    /// <summary>
    /// The null check is needed because an event with no subscribers is null in C#.
    /// </summary>
    protected void Trigger(TAEventPara para) {
        if (OnTrigger != null) {
            OnTrigger(para);
        }
    }

    /// <summary>
    /// Works like Trigger, for results aimed at several objects at once.
    /// </summary>
    protected void TriggerGroup(List<TAEventPara> paras) {
        if (OnTriggerGroup != null) {
            OnTriggerGroup(paras);
        }
    }

    /// <summary>
    /// 由于技能效果可以托管给角色和技能，因此增添角色和技能的可能性
    /// </summary>
    /// <param name="target"></param>
    /// <param name="sc"></param>
    /// <param name="role"></param>
    public void CheckTarget(MonoBehaviour target, out SkillCreated sc, out RoleController role) {
        // A skill target keeps itself and finds its role among its parents, and a role target has
        // no skill. Any other target looks up both among its parents, and either can come back
        // null when none is found.
        if (target is SkillCreated) {
            sc = (SkillCreated)target;
            role = target.GetComponentInParent<RoleController>();
        }else if(target is RoleController) {
            role = (RoleController)target;
            sc = null;
        }else {
            sc = target.GetComponentInParent<SkillCreated>();
            role = target.GetComponentInParent<RoleController>();
        }
    }

    /// <summary>
    /// Returning an empty array instead of null lets callers loop over the result without a check.
    /// </summary>
    protected System.Delegate[] GetBindMethod() {
        if (OnTrigger != null) {
            return OnTrigger.GetInvocationList();
        }else {
            return new System.Delegate[] { };
        }
    }

    /// <summary>
    /// Works like GetBindMethod, for the group event.
    /// </summary>
    protected System.Delegate[] GetBindMethods() {
        if (OnTriggerGroup != null) {
            return OnTriggerGroup.GetInvocationList();
        } else {
            return new System.Delegate[] { };
        }
    }

}
