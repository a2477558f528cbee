/*
 * Runs a damaging zone attached to a SkillServant. Triggered targets are collected into one list,
 * and MyStart starts five coroutines together that share that list and the harmRate multiplier.
 * One task drops targets that have left range. One deals harm × harmRate to enemy roles and
 * servants every hurtTime seconds, with an effect and a sound. One lowers harmRate after a start
 * delay, and one attaches configured servants to targets. The last destroys the owning servant a
 * set time after a tagged servant touches the zone, and MyStop halts all five and destroys the
 * Servant_Attenuation components created along the way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class Ability1156 : AbilityBase
{
    /// <summary>
    /// Seconds between damage pulses in MyHarmTask.
    /// </summary>
    private float hurtTime;
    private float harm;
    private List<string> effects;
    private string sound;

    /// <summary>
    /// 沙漏启动时间
    /// </summary>
    private float startSJTime;
    /// <summary>
    /// 沙漏时间
    /// </summary>
    private float sjTime;
    private bool sjInAll;
    private float sjRate;

    /// <summary>
    /// 添加召唤物
    /// </summary>
    private float addServantTime;
    private string[] addServantNames;
    /// <summary>
    /// When false, a target that already carries one of the addServantNames servants under its
    /// buffParent gets no new one.
    /// </summary>
    private bool canReloadServant;
    /// <summary>
    /// When true, each servant added by MyAddServantTask gets a Servant_Attenuation holding the
    /// harmRate of that moment.
    /// </summary>
    private bool isServantSJ;
    private string[] effectsThisServants;
    private float effectedTime;//被检测到这些技能后减少的时间

    /// <summary>
    /// These components live on other objects, so they are destroyed explicitly in ClearAttenuation
    /// rather than with this ability.
    /// </summary>
    private List<Servant_Attenuation> servant_attenuations = new List<Servant_Attenuation>();

    private CzfCoroutine coro;
    private CzfCoroutine coroHarm;
    private CzfCoroutine coroSJ;
    private CzfCoroutine coroAddServant;
    private CzfCoroutine coroEndTime;
    private SkillServant servant;
    private RoleController owner;


    /// <summary>
    /// 保存圈子内人
    /// </summary>
    private List<MonoBehaviour> targets;
    /// <summary>
    /// Multiplier applied to harm; MyStart resets it to 1, only MySJTask lowers it, and it stays
    /// within 0..1.
    /// </summary>
    private float harmRate;
    /// <summary>
    /// Zero means no countdown yet; Execute sets it to effectedTime, which releases MyEndTimeTask.
    /// </summary>
    private float endTime;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // Fields are read in the order of this chain from the '|'-separated abilitynumber value,
        // so the chain order is the config layout; list fields are split on commas with empty
        // entries dropped.
        string[] s = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        s.GetNextElement(out hurtTime, 1).
        GetNextElement( out harm , 0).
        GetNextElement(out string effectsText, string.Empty, _var =>
        {
            effects = new List<string>(_var.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        }).GetNextElement(out sound, string.Empty).
        GetNextElement(out startSJTime, 999).
        GetNextElement(out sjTime, 1).
        GetNextElement(out sjInAll, false).
        GetNextElement(out sjRate, 1).
        GetNextElement(out addServantTime, 1).
        GetNextElement(out string addServantNamesText, string.Empty, _var =>
        {
            addServantNames =_var.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }).
        GetNextElement(out canReloadServant, false).
        GetNextElement(out isServantSJ, false).
        GetNextElement(out string effectsThisServantsText, string.Empty, _var =>
        {
            effectsThisServants = _var.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }).
        GetNextElement(out effectedTime, 999);

    }

    /// <summary>
    /// Destroys every recorded attenuation component that still exists and empties the list; it
    /// runs on both start and stop, so components do not pile up when the ability is reused.
    /// </summary>
    private void ClearAttenuation()
    {
        foreach (var item in servant_attenuations)
        {
            if (item != null)
            {
                MonoBehaviour.Destroy(item);
            }
        }
        servant_attenuations.Clear();
    }
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        // Without a parent servant and its owner none of the tasks can run, so the start is
        // abandoned after logging.
        if (servant == null || servant.owner == null)
        {
            UnityEngine.Debug.LogError("挂载错误");
            return;
        }
        ClearAttenuation();
        harmRate = 1;
        endTime = 0;
        owner = servant.owner;
        coro = servant.StartCzfTask(MyTask());
        coroHarm = servant.StartCzfTask(MyHarmTask());
        coroSJ = servant.StartCzfTask(MySJTask());
        coroAddServant = servant.StartCzfTask(MyAddServantTask());
        coroEndTime = servant.StartCzfTask(MyEndTimeTask());
        // The tasks are started before this list is created, but each one yields before touching
        // targets, so the list exists by their first real step.
        targets = new List<MonoBehaviour>();
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        MonoBehaviour target = para.target;
        // A servant whose tags match effectsThisServants is not collected; it starts the countdown
        // of effectedTime seconds instead.
        var targetTemp = target.GetComponentInParent<SkillServant>();
        if (targetTemp != null)
        {
            // The servant's tag info is a '|'-separated list.
            var tempT = ZMethodTool.Split<string>(HashtableTool.GetVal<string>(targetTemp.info, "tag"), '|');
            if (effectsThisServants.Constains(tempT))
            {
                endTime = effectedTime;
                return;
            }
        }
        // Targets are kept unique, so repeated triggers from the same object do not multiply
        // damage.
        if (!targets.Contains(target))
        {
            targets.Add(target);
        }
    }

    IEnumerator MyHarmTask()
    {
        float time = 0;
        while (true)
        {
            
            yield return CzfFixedUpdateManager.wait;
            time+= CzfFixedUpdateManager.deltaTime;
            if (time < hurtTime) continue;
            time = 0;
            // With harm of zero or less the whole pulse is skipped, including its effect and
            // sound.
            if (harm <= 0) continue;
            // Only targets on a different team than the servant are harmed, and the harm is passed
            // the owner role.
            for (int i = 0; i < targets.Count; i++)
            {
                var temp = targets[i];
                if (temp is RoleController)
                {
                    var role = temp as RoleController;
                    if (role.team != servant.GetTeam())
                    {
                        role.harmAble.Harm(harm * harmRate, owner);
                    }
                }else if (temp is SkillServant)
                {
                    var ser = temp as SkillServant;
                    if (ser.GetTeam() != servant.GetTeam())
                    {
                        ser.harmAble.Harm(harm * harmRate, owner);
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("其他类型");
                }
            }
            // The effect and sound play once per pulse at the servant's effectParent, whether or
            // not any target was hit; entries "null" or "none" in any case are silent
            // placeholders.
            if (effects != null && effects.Count > 0)
            {
                var effect = effects[FightController.Rand(effects.Count-1)];
                if (effect.ToLower() != "null" && effect.ToLower() != "none")
                {
                    EffectManager.current.CreateEffect(effect, servant.effectParent.position,servant.effectParent.rotation, servant.effectParent);
                }
            }
            if (!StringTool.IsNullOrEmpty(sound) && sound.ToLower() != "none" && sound.ToLower() != "null")
            {
                ZSoundTool.instance.PlaySound(sound, ZSoundTool.SoundType.fight);
            }
        }
    }

    IEnumerator MyTask()
    {
        while (true)
        {
            // Range is re-checked every 10 fixed ticks rather than on each tick.
            for (int i = 0; i < 10; i++)
            {
                yield return CzfFixedUpdateManager.wait;
            }
            
            for (int i = 0; i < targets.Count; i++)
            {
                var temp = targets[i];
                if (!servant.CheckInRange(temp))
                {
                    // Stepping i back after RemoveAt keeps the element that shifted into slot i
                    // from being skipped.
                    targets.RemoveAt(i);
                    servant.RemoveCheck(temp);
                    i--;
                }
            }
        }
    }


    IEnumerator MySJTask()
    {
        float runTime = 0;
        //启动
        while (runTime< startSJTime)
        {
            yield return CzfFixedUpdateManager.wait;
            runTime += CzfFixedUpdateManager.deltaTime;
        }
        runTime = 0;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            runTime += CzfFixedUpdateManager.deltaTime;
            if (runTime > sjTime)
            {
                runTime = 0;
                float a = 0;
                if (sjInAll)
                {
                    // Here a is always 1 - sjRate; with sjRate 0.8 harmRate goes 1, 0.8, 0.6, 0.4
                    // and reaches 0 after five periods.
                    a = 1-1 * sjRate;

                }
                else
                {
                    // Here a is harmRate × (1 - sjRate); with sjRate 0.8 harmRate goes 1, 0.8,
                    // 0.64, 0.512 and never reaches 0.
                    a = harmRate - harmRate * sjRate;
                }
                harmRate -= a;
                // The clamp holds harmRate in 0..1 even when sjRate lies outside that range.
                harmRate = Mathf.Clamp(harmRate, 0, 1);
            }
           
        }
    }
    IEnumerator MyAddServantTask()
    {
        List<MonoBehaviour> canAddList = new List<MonoBehaviour>();
        float runTime = 0;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            runTime += CzfFixedUpdateManager.deltaTime;
            if (runTime > addServantTime)
            {
                runTime = 0;
                canAddList.Clear();
                // Candidates are rebuilt each period: without reload, only targets that have no
                // attached servant with a listed perfabId qualify; with reload, every target does.
                if (!canReloadServant)
                {
                    foreach (var item in targets)
                    {
                        SkillServant temp = null;
                        // Roles and servants both keep attached servants under buffParent; a
                        // target that is neither always counts as a candidate.
                        var role = item.GetComponent<RoleController>();
                        if (role != null)
                        {
                            var arrs = role.buffParent.GetComponentsInChildren<SkillServant>();
                            if (arrs.Length > 0)
                            {
                                foreach (var item2 in arrs) {
                                    if (addServantNames.Constains(new string[] { item2.perfabId })) {
                                        temp = item2;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This local servant is the target's own component; after this block,
                            // servant again refers to the field.
                            var servant = item.GetComponent<SkillServant>();
                            if (servant != null)
                            {
                                var arrs = servant.buffParent.GetComponentsInChildren<SkillServant>();
                                if (arrs.Length > 0)
                                {
                                    foreach (var item2 in arrs)
                                    {
                                        if (addServantNames.Constains(new string[] { item2.perfabId }))
                                        {
                                            temp = item2;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        
                        if (temp == null)
                        {
                            canAddList.Add(item);
                        }
                    }
                }
                else
                {
                    canAddList.AddRange(targets);
                }  

                foreach (var item in canAddList)
                {
                    foreach (var item2 in addServantNames)
                    {
                        // A names list holding only none or null adds nothing while the timer
                        // keeps running.
                        if (item2.ToLower() == "none" || item2.ToLower() == "null") {
                            continue; //只有一个none时相关判断
                        }
                        // The added servant takes this servant's owner, charge and skillId.
                        var temp = SkillServantManager.current.ServantAddToTarget(item2, servant.owner, item,servant.charge, servant.skillId);
                        if (temp != null && isServantSJ)
                        {
                            var sj = temp.transform.gameObject.AddComponent<Servant_Attenuation>();
                            // The float is copied here, so later decay of harmRate does not change
                            // this attenuation.
                            sj.attenuationRate = harmRate;
                            sj.effectTarget = temp;
                            servant_attenuations.Add(sj);
                        }

                    }
                }
            }
        }
    }
    IEnumerator MyEndTimeTask()
    {
        // Waits until Execute sets a non-zero endTime; an effectedTime of zero would leave it
        // waiting.
        while (endTime == 0)
        {
            yield return CzfFixedUpdateManager.wait;
        }
        float runTime = 0;

        while (runTime < endTime)
        {
            yield return CzfFixedUpdateManager.wait;
            runTime += CzfFixedUpdateManager.deltaTime;
        }
        servant.MyDestroy(servant.owner);
    }

    public override void MyStop()
    {
        base.MyStop();
        // Each task started in MyStart is stopped here, so any new task added there needs a
        // matching stop.
        MonoBehaviourTool.StopCzfTask(servant, coro);
        MonoBehaviourTool.StopCzfTask(servant, coroHarm);
        MonoBehaviourTool.StopCzfTask(servant, coroSJ);
        MonoBehaviourTool.StopCzfTask(servant, coroAddServant);
        MonoBehaviourTool.StopCzfTask(servant, coroEndTime);
        ClearAttenuation();
    }

}
