/*
 * Drains energy from one role at a fixed interval for a limited time, optionally scaled by an
 * attenuation rate read from a Servant_Attenuation on the same servant. Execute records the role
 * target and restarts the drain coroutine on the parent SkillServant. MyTask first waits until the
 * scale factor is resolved, then applies the drains. MyStop stops the coroutine and destroys the
 * attenuation component it found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特殊效果:每隔checkTime时间给目标减少设定的能量值,持续stayTime时间,需要获取吸收效果时按其衰减率调整减少值
/// </summary>
public class Ability1160 : AbilityBase
{
    private float stayTime;
    private float checkTime;
    private float lostEnergy;
    private bool getEffect;
    private RoleController target;
    /// <summary>
    /// Multiplier applied to lostEnergy; stays 1 when getEffect is false.
    /// </summary>
    private float attenuationValue = 1;
    private Servant_Attenuation attenuation;
    private CzfCoroutine coro;
    private SkillServant servant;
    /// <summary>
    /// Set once the multiplier is resolved; drains only happen after that.
    /// </summary>
    private bool added;
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        string[] para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        // Parameters in '|' order: duration, interval, energy per drain, whether to use
        // attenuation; missing entries take the defaults shown.
        para.GetNextElement(out stayTime, 2f)
        .GetNextElement(out checkTime, 1f)
        .GetNextElement(out lostEnergy, 5)
        .GetNextElement(out getEffect, false);
    }
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null)
        {
            Debug.LogError("挂载错误");
            return;
        }
        target = null;
        attenuation = null;
        target = para.target as RoleController;
        // Stops any earlier drain before a new one starts, so repeated triggers do not stack
        // drains.
        servant.StopCzfTask(coro);
        if (target == null)
        {
            return;
        }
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
    private IEnumerator MyTask()
    {
        float runTime = 0;
        float intervalTime = 0;
        while (runTime < stayTime)
        {
            yield return CzfFixedUpdateManager.wait;
            runTime += CzfFixedUpdateManager.deltaTime;
            // intervalTime keeps growing during setup, so the first drain can fire on the first
            // tick after the multiplier is resolved.
            intervalTime += CzfFixedUpdateManager.deltaTime;
            // With getEffect on and no matching attenuation component, this branch repeats every
            // tick and no energy is drained before stayTime runs out.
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
                //添加成功后执行特殊效果
                if (intervalTime > checkTime)
                {
                    intervalTime = 0;
                    float _lostEnergy = lostEnergy * attenuationValue;
                    // Rounded up, so any fraction costs a whole point: lostEnergy 5 with rate 0.5
                    // gives 2.5, drained as 3.
                    _lostEnergy = Mathf.Ceil(_lostEnergy);
                    FightController.current.ChangeEnergy(target, -_lostEnergy);
                    var canvas = FightController.current.beforeCanvas;
                    Vector3 pos = TrasformTool.WorldPostionToCanvas(target.harmAble.harmPos.position, canvas);
                    var num = NumColor.gray;
                    // Shows the drained amount as a gray number at the target's harm position on
                    // the front canvas.
                    HarmNumberManager.current.ShowNums(_lostEnergy.ToString(), canvas.transform, pos, num);
                }
            }
        }
    }
    private void Init()
    {
        servant.StopCzfTask(coro);
        if (attenuation)
        {
            GameObject.Destroy(attenuation);
        }
    }
}
