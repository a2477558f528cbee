/*
 * Gives allied roles a skill cooldown rate entry and, when configured, periodic healing and
 * energy. Execute adds same-team roles to targets. Up to three coroutines on the servant then run
 * side by side: MyTask drops targets that leave range and removes their cooldown entry, while the
 * heal and energy loops act on whoever is in targets at each interval. MyStop stops the loops,
 * removes the cooldown entry from the remaining targets and sets targets to null, so Execute must
 * not run after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Ability1092 : AbilityBase
{
    /// <summary>
    /// 控制技能能量时间
    /// </summary>
    public float timer_Energy;
    /// <summary>
    /// 控制技能血值时间
    /// </summary>
    public float timer_HP;
    /// <summary>
    /// 技能能量数值
    /// </summary>
    public float value_Energy;
    /// <summary>
    /// 技能血值数值
    /// </summary>
    public float value_HP;
    /// <summary>
    /// 技能cd百分比
    /// </summary>
    public float value_SkillCD;//0.1表示降百分之十，-0.1表示升百分之十，以此类推
    SkillServant servant;
    /// <summary>
    /// 存放单位
    /// </summary>
    List<RoleController> targets;
    /// <summary>
    /// myChangeEnergyTask and myChangeHPTask are started only when their value is positive, and
    /// MyStop checks the same conditions before stopping them.
    /// </summary>
    CzfCoroutine myTask, myChangeEnergyTask, myChangeHPTask;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="config"></param>
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        //数据配置时使用|，注意：不要再内部使用此符号
        string[] tempSplit = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[] { '|' });
        // Five parts are read: energy interval, energy amount, heal interval, heal fraction of
        // inithp and cooldown rate.
        timer_Energy = float.Parse(tempSplit[0]);
        value_Energy = float.Parse(tempSplit[1]);
        timer_HP = float.Parse(tempSplit[2]);
        value_HP = float.Parse(tempSplit[3]);
        value_SkillCD = float.Parse(tempSplit[4]);
    }

    /// <summary>
    /// 技能添加时的回调
    /// </summary>
    public override void MyStart()
    {
        base.MyStart();
        // A fresh list per start; all three loops read this field, so it has to exist before they
        // are started.
        targets = new List<RoleController>();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null || servant.owner == null)
        {
            Debug.LogError("挂载错误"); return;
        }
        myTask = servant.StartCzfTask(MyTask());
        //是否改变能量
        if (value_Energy > 0)
        {
            myChangeEnergyTask = servant.StartCzfTask(MyChangeEnergyTask(timer_Energy, value_Energy));
        }
        //是否改变血量
        if (value_HP > 0)
        {
            myChangeHPTask = servant.StartCzfTask(MyChangeHPTask(timer_HP, value_HP));
        }
    }
    /// <summary>
    /// 技能启动时候的回调
    /// </summary>
    /// <param name="para"></param>
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        MonoBehaviour mono = para.target;
        if (mono is RoleController)
        {
            RoleController target = (RoleController)mono;//目标服务器对象
            //是否相同队伍
            if (target.team == servant.owner.team)
            {
                //增加CD
                if (!targets.Contains(target))
                {
                    targets.Add(target);
                }
                // The Contains check keeps this value in the list at most once per target, even
                // when Execute repeats for a role already tracked.
                if (!target.status.skillCdsRate.Contains(value_SkillCD))
                {
                    target.status.skillCdsRate.Add(value_SkillCD);
                }
            }
            else
            {
                Debug.Log("不属于同一队伍");
            }
        }
        else
        {
            Debug.LogError("目标错误");
        }
    }
    /// <summary>
    /// 处理回血
    /// </summary>
    /// <returns></returns>
    IEnumerator MyChangeHPTask(float allTime, float value)
    {
        float time = 0;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            // Time accumulates per fixed tick and resets to 0 at each payout, dropping any
            // overshoot: with allTime 1 and deltaTime 0.02 a payout comes every 50 ticks.
            time += CzfFixedUpdateManager.deltaTime;
            //增加血量操作
            if (time >= allTime)
            {
                time = 0;
                for (int i = 0; i < targets.Count; i++)
                {
                    RoleController target = targets[i];//目标服务器对象
                    if (target.team == servant.GetTeam())
                    {
                        //如果已满则不增加血量
                        HarmAble harmable = target.harmAble;
                        // Heals only roles whose HpSlider, found in the role's children, is below
                        // its maxValue.
                        if (harmable != null && target.GetComponentInChildren<HpSlider>().value < target.GetComponentInChildren<HpSlider>().maxValue)
                        {
                            if (value > 1)
                            {
                                Debug.LogError("百分比超出范围");
                            }
                            int inithp = HashtableTool.GetVal<int>(target.info, "inithp", 0);
                            // Healing is negative harm scaled by inithp from the role's info
                            // table: value 0.05 and inithp 2000 call Harm(-100). A value above 1
                            // is logged but still applied.
                            harmable.Harm(-value * inithp, target);
                        }
                    }
                    else
                    {
                        Debug.Log("队伍不一致");
                    }
                }
            }
        }
    }
    /// <summary>
    /// 处理能量
    /// </summary>
    /// <param name="allTime"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    IEnumerator MyChangeEnergyTask(float allTime, float value)
    {
        float time = 0;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            // Same interval scheme as the heal loop, but energy is given whether or not the target
            // is full.
            time += CzfFixedUpdateManager.deltaTime;
            //增加能量操作
            if (time >= allTime)
            {
                time = 0;
                for (int i = 0; i < targets.Count; i++)
                {
                    RoleController target = targets[i];//目标服务器对象
                    if (target.team == servant.GetTeam())
                    {
                        //已满也无所谓
                        FightController.current.ChangeEnergy(target, value, true);
                    }
                    else
                    {
                        Debug.Log("队伍不一致");
                    }
                }
            }
        }
    }
    private IEnumerator MyTask()
    {
        while (true)
        {
            // Range is rechecked every 10 fixed ticks rather than on each tick.
            for (int j = 0; j < 10; j++)
            {
                yield return CzfFixedUpdateManager.wait;
            }
            for (int i = 0; i < targets.Count; i++)
            {
                RoleController creep = targets[i];
                if (!(servant.CheckInRange(creep)))
                {
                    //减少CD
                    if (creep.status.skillCdsRate.Contains(value_SkillCD))
                    {
                        creep.status.skillCdsRate.Remove(value_SkillCD);
                    }
                    //移除检测
                    targets.RemoveAt(i);
                    servant.RemoveCheck(creep);
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// 技能结束时的回调
    /// </summary>
    public override void MyStop()
    {
        base.MyStop();
        servant.StopCzfTask(myTask);
        //是否改变能量
        if (value_Energy > 0)
        {
            servant.StopCzfTask(myChangeEnergyTask);
        }
        //是否改变血量
        if (value_HP > 0)
        {
            servant.StopCzfTask(myChangeHPTask);
        }
        myTask = null;
        myChangeEnergyTask = null;
        myChangeHPTask = null;
        // Only targets still held at stop time carry the entry; those dropped by MyTask had theirs
        // removed already.
        for (int i = 0; i < targets.Count; i++)
        {
            RoleController creep = targets[i];
            if (creep != null && creep.status.skillCdsRate.Contains(value_SkillCD))
            {
                creep.status.skillCdsRate.Remove(value_SkillCD);
            }
        }
        targets = null;
    }
}
