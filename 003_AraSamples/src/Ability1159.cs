/*
 * Applies a timed damage-rate modifier to the triggering target. Execute records the target and
 * restarts the task. The task adds one value to the target's harmAble.harmRate and destroys the
 * owning servant after stayTime seconds. MyStop removes that value again and destroys the
 * attenuation component if one was found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Ability1159 :AbilityBase
{
    /// <summary>
    /// 这个主要赋给主角的减伤
    /// </summary>
    private float stayTime;
    private float harmRate;
    /// <summary>
    /// When true, the modifier waits for a Servant_Attenuation on this servant that targets it,
    /// such as the ones Ability1156 attaches when isServantSJ is set, and scales by its
    /// attenuationRate.
    /// </summary>
    private bool getEffect;
    private MonoBehaviour target;
    private Servant_Attenuation attenuation;
    private CzfCoroutine coro;
    private SkillServant servant;
    /// <summary>
    /// 已加增幅
    /// </summary>
    private bool added;
    /// <summary>
    /// 要添加的增幅值
    /// </summary>
    private float addValue;
    /// <summary>
    /// 衰减的增幅比率
    /// </summary>
    private float attenuationValue = 1;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] s = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        s.GetNextElement(out stayTime,1).
        GetNextElement(out harmRate,0).
        GetNextElement(out getEffect,false);

    }

    public override void Execute(TAEventPara para)
    {
        //继续添加伤害减幅
        base.Execute(para);
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null)
        {
            UnityEngine.Debug.LogError("挂载错误");
            return;
        }
        target = null;
        attenuation = null;
        added = false;
        attenuationValue = 1;
        target = para.target;
        MonoBehaviourTool.StopCzfTask(servant, coro);
        coro = servant.StartCzfTask(MyTask());
    }

    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            Init();
           
        }
    }

    IEnumerator MyTask()
    {
        float runTime = 0;
        while (runTime < stayTime)
        {
            yield return CzfFixedUpdateManager.wait;
            runTime+= CzfFixedUpdateManager.deltaTime;
            // The added flag lets the value go in only once per run, so Init later removes exactly
            // that value.
            if (!added)
            {
                if (getEffect && attenuation == null)
                {
                    var temps = servant.GetComponents<Servant_Attenuation>();
                    foreach (var item in temps)
                    {
                        if (item.effectTarget == servant)
                        {
                            attenuation = item;
                            break;
                        }
                    }
                }
                if (getEffect)
                {
                    // If no matching attenuation ever appears, nothing is added for the whole
                    // stay.
                    if (attenuation != null)
                    {
                        attenuationValue = attenuation.attenuationRate;
                        Add();
                    }
                   
                }
                else
                {
                    Add();
                }
                
            }
            
        }
        servant.MyDestroy(servant.owner);
    }

    private void Add()
    {
        // Example: harmRate -0.4 with attenuationRate 0.5 gives 1 + 0.5 × -0.4 = 0.8; without
        // getEffect attenuationValue stays 1, giving 0.6.
        addValue = 1 + attenuationValue * harmRate;
        // Targets that are neither roles nor servants are still marked as added but receive
        // nothing.
        if (target is RoleController)
        {
            var role = target as RoleController;
            role.harmAble.harmRate.Add(addValue);
        }
        else if (target is SkillServant)
        {
            var role = target as SkillServant;
            role.harmAble.harmRate.Add(addValue);
        }

        added = true;
    }
    private void Init()
    {
        MonoBehaviourTool.StopCzfTask(servant, coro);
        // Removing by value relies on addValue being unchanged since Add.
        if (added)
        {
            added = false;
            if (target is RoleController)
            {
                var role = target as RoleController;
                role.harmAble.harmRate.Remove(addValue);
            }
            else if (target is SkillServant)
            {
                var role = target as SkillServant;
                role.harmAble.harmRate.Remove(addValue);
            }
        }
        if (attenuation)
        {
            GameObject.Destroy(attenuation);
        }
    }
}
