/*
 * Stuns the role that carries this servant once chosen servants have stayed in contact long
 * enough, within a time budget that only runs while nothing is touching and no stun is active.
 * MyStart resets state, listens for OnAddToTarget to learn the role, and starts MyTask. Execute
 * collects touching servants whose configured id matches touchServantName. MyTask prunes that list
 * each fixed tick, builds up contact time, and calls AddState, which blocks movement, attack and
 * skills and starts MyStateTask to lift them later. When the budget runs out the servant destroys
 * itself; MyStop unhooks, stops both coroutines and lifts any active stun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特殊效果:触碰指定servant累计stayTime秒后施加眩晕otTime秒(hjRate概率为hjTime秒),共持续continueTime秒
/// </summary>
public class Ability1161 : AbilityBase
{
    private float continueTime;
    private string touchServantName;
    private float stayTime;
    private float otTime;
    private float hjRate;
    private float hjTime;
    private bool getEffect;
    /// <summary>
    /// Servants currently counted as touching; a servant is added once and dropped when out of
    /// range or destroyed.
    /// </summary>
    private List<SkillServant> touchServants = new List<SkillServant>();
    private RoleController target;
    /// <summary>
    /// Scales the stun length; resolved in MyTask before any stun can start.
    /// </summary>
    private float attenuationValue = 1;
    private Servant_Attenuation attenuation;
    private CzfCoroutine coro;
    private CzfCoroutine stateCoro;
    private SkillServant servant;
    /// <summary>
    /// True while a stun is applied; set by MyStateTask and cleared by the removal delegate.
    /// </summary>
    private bool added;
    private bool isState;
    /// <summary>
    /// Undoes exactly the three status entries added by AddState.
    /// </summary>
    private CzfEvent RemoveStateEvent;
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        string[] para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        // Parameters in '|' order: total time, servant id to watch, contact time needed, normal
        // stun, chance of long stun, long stun, whether to use attenuation.
        para.GetNextElement(out continueTime, 2f)
        .GetNextElement(out touchServantName, "null")
        .GetNextElement(out stayTime, 1.5f)
        .GetNextElement(out otTime, 1f)
        .GetNextElement(out hjRate, 0.2f)
        .GetNextElement(out hjTime, 2f)
        .GetNextElement(out getEffect, false);
    }
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null)
        {
            Debug.LogError("挂载错误");
            return;
        }
        target = null;
        attenuation = null;
        added = false;
        attenuationValue = 0;
        touchServants.Clear();
        isState = false;
        // Unsubscribing first keeps a restarted ability from registering the handler twice.
        servant.OnAddToTarget -= AddToRole;
        servant.OnAddToTarget += AddToRole;
        servant.StopCzfTask(stateCoro);
        servant.StopCzfTask(coro);
        coro = servant.StartCzfTask(MyTask());
    }
    private void AddToRole(UnityEngine.MonoBehaviour _target)
    {
        var role = _target as RoleController;
        if (role == null)
        {
            return;
        }
        target = role;
    }
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target == null)
        {
            return;
        }
        SkillServant _servant = para.target.GetComponent<SkillServant>();
        // Only live servants whose info "id" equals touchServantName count, and a servant already
        // in the list is not added again.
        if (_servant != null && HashtableTool.GetVal<string>(_servant.info, "id", null) == touchServantName && !_servant.isDestory && !touchServants.Contains(_servant))
        {
            touchServants.Add(_servant);
        }
    }
    private IEnumerator MyTask()
    {
        float runTime = 0;
        float inRangeTime = 0;
        while (runTime < continueTime)
        {
            yield return CzfFixedUpdateManager.wait;
            runTime += CzfFixedUpdateManager.deltaTime;
            if (runTime > continueTime)
            {
                break;
            }
            // runTime has already advanced, so time spent before a role is known still uses up
            // continueTime.
            if (target==null)
            {
                continue;
            }
            if (!added)
            {
                //等待buff初始化
                if (getEffect && attenuation == null)
                {
                    Servant_Attenuation[] attenuations = servant.GetComponents<Servant_Attenuation>();
                    for (int i = 0; i < attenuations.Length; i++)
                    {
                        if (attenuations[i].effectTarget == servant)
                        {
                            attenuation = attenuations[i];
                            break;
                        }
                    }
                }
                //如果需要获取吸收效果,并且类型有效再添加总体效果
                if (getEffect)
                {
                    if (attenuation != null)
                    {
                        attenuationValue = attenuation.attenuationRate;
                        added = true;
                    }
                }
                else
                {
                    attenuationValue = 1;
                    added = true;
                }
            }
            else
            {
                for (int i = 0; i < touchServants.Count; i++)
                {
                    // Walks by index and steps back after RemoveAt so the element shifted into the
                    // removed slot is not skipped.
                    if (!servant.CheckInRange(touchServants[i]) || touchServants[i].isDestory)
                    {
                        servant.RemoveCheck(touchServants[i]);
                        touchServants.RemoveAt(i);
                        i--;
                    }
                }
                //真-添加任务
                if (!isState)
                {
                    if (touchServants.Count > 0)
                    {
                        // Undoes this tick's increment, so the budget is paused while anything is
                        // touching.
                        runTime -= CzfFixedUpdateManager.deltaTime;
                        inRangeTime += CzfFixedUpdateManager.deltaTime;
                    }
                    else
                    {
                        // Contact time decays rather than resetting when contact breaks, and never
                        // goes below zero; e.g. 1.0s built up then 0.4s apart leaves 0.6s.
                        inRangeTime -= CzfFixedUpdateManager.deltaTime;
                        if (inRangeTime < 0)
                        {
                            inRangeTime = 0;
                        }
                    }
                    // Contact time restarts from zero when a stun starts, so a new stun needs a
                    // full stayTime of contact after the current one ends.
                    if (inRangeTime > stayTime)
                    {
                        inRangeTime = 0;
                        AddState();
                    }
                }
                  else
                {
                    // Time under stun also does not count toward continueTime.
                    runTime -= CzfFixedUpdateManager.deltaTime;
                } 
            }
        }
        // Destroying the servant when the budget runs out ends the effect for good.
        servant.MyDestroy(servant.owner, true);
    }
    private void AddState()
    {
        if (!isState)
        {
            servant.StopCzfTask(stateCoro);
            RemoveState();
            var _time = otTime;
            // The long stun is picked when the random roll is below hjRate, so hjRate 0.2 gives it
            // about one time in five.
            if (FightController.Rand(0, 1) < hjRate)
            {
                _time = hjTime;
            }
            RemoveStateEvent = () =>
            {
                target.status.moveRate.Remove(0);
                target.status.cantAttack.Remove(true);
                target.status.cantSkill.Remove(true);
                RemoveStateEvent = null;
                isState = false;
            };
            // E.g. otTime 1, hjTime 2 and attenuation 0.5 give a 0.5s or 1s stun.
            _time *= attenuationValue;
            // moveRate 0 stops movement; these entries must match the ones removed in
            // RemoveStateEvent.
            target.status.moveRate.Add(0);
            target.status.cantAttack.Add(true);
            target.status.cantSkill.Add(true);
            stateCoro = servant.StartCzfTask(MyStateTask(_time));
        }
    }
    private void RemoveState()
    {
        // Guarding on isState keeps the delegate from running when no stun is applied.
        if (isState)
        {
            if (RemoveStateEvent != null)
            {
                RemoveStateEvent();
            }
        }
    }
    private IEnumerator MyStateTask(float runTime)
    {
        isState = true;
        float _runTime = 0;
        while (_runTime < runTime)
        {
            yield return CzfFixedUpdateManager.wait;
            _runTime += CzfFixedUpdateManager.deltaTime;
        }
        RemoveState();
    }
    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            Init();
        }
    }
    private void Init()
    {
        servant.OnAddToTarget -= AddToRole;
        servant.StopCzfTask(coro);
        servant.StopCzfTask(stateCoro);
        // Lifts an active stun so the role is not left unable to act after the ability stops.
        RemoveState();
        if (attenuation)
        {
            GameObject.Destroy(attenuation);
        }
    }
}
