/*
 * Deals repeated damage to the role carrying this servant while chosen servants stay in contact,
 * with each hit larger than the last. MyStart resets, listens for OnAddToTarget to learn the role
 * and starts MyTask. Execute collects touching servants whose id matches touchServantName. MyTask
 * prunes the list each fixed tick, pauses the time budget during contact, hits once contact time
 * passes hurtTime, and destroys the servant when the budget ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特殊效果:在区域中times次造成hurt伤害,每次乘以(1+rate)获得下次伤害
/// 参数:1-持续时间(重复次数*次间距)、2-标记servant名字、3-次间距时间、4-首次伤害值、5-增长率、6-是否按首次伤害值增长
/// </summary>
public class Ability1164 : AbilityBase
{
    private float continueTime;
    private string touchServantName;
    private float hurtTime;
    private float hurt;
    private float hurtRate;
    private bool useDefault;
    private List<SkillServant> touchServants = new List<SkillServant>();
    private RoleController target;
    private CzfCoroutine coro;
    private SkillServant servant;
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        string[] para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        // Parameters in '|' order: total time, servant id to watch, contact time per hit, first
        // damage, growth rate, whether growth uses the first damage.
        para.GetNextElement(out continueTime, 2)
        .GetNextElement(out touchServantName, "null")
        .GetNextElement(out hurtTime, 1)
        .GetNextElement(out hurt, 10)
        .GetNextElement(out hurtRate, 1)
        .GetNextElement(out useDefault, true);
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
        touchServants.Clear();
        // Unsubscribing first prevents a double registration when the ability restarts.
        servant.OnAddToTarget -= AddToRole;
        servant.OnAddToTarget += AddToRole;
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
        // Only live servants whose info "id" equals touchServantName count, and each is listed
        // once.
        if (_servant != null && HashtableTool.GetVal<string>(_servant.info, "id", null) == touchServantName && !_servant.isDestory && !touchServants.Contains(_servant))
        {
            touchServants.Add(_servant);
        }
    }
    private IEnumerator MyTask()
    {
        float runTime = 0;
        float inRangeTime = 0;
        // Damage for the next hit; it carries across contact breaks for the whole run.
        float nowHurt = hurt;
        while (runTime < continueTime)
        {
            yield return CzfFixedUpdateManager.wait;
            runTime += CzfFixedUpdateManager.deltaTime;
            if (runTime > continueTime)
            {
                break;
            }
            // Time before the role is known still counts against continueTime.
            if (target == null)
            {
                continue;
            }
            for (int i = 0; i < touchServants.Count; i++)
            {
                // The index steps back after RemoveAt so the shifted element is still checked.
                if (!servant.CheckInRange(touchServants[i]) || touchServants[i].isDestory)
                {
                    servant.RemoveCheck(touchServants[i]);
                    touchServants.RemoveAt(i);
                    i--;
                }
            }
            //真-添加任务
            if (touchServants.Count > 0)
            {
                // Cancels this tick's increment, so continueTime only runs down while nothing is
                // touching.
                runTime -= CzfFixedUpdateManager.deltaTime;
                inRangeTime += CzfFixedUpdateManager.deltaTime;
            }
            else
            {
                // Contact time decays by the time spent apart and stops at zero, so short gaps do
                // not throw away all progress.
                inRangeTime -= CzfFixedUpdateManager.deltaTime;
                if (inRangeTime < 0)
                {
                    inRangeTime = 0;
                }
            }
            if (inRangeTime > hurtTime)
            {
                inRangeTime = 0;
                // The damage is credited to the servant's owner.
                target.harmAble.Harm(nowHurt, servant.owner);
                if (useDefault)
                {
                    // Linear growth: hurt 10 and rate 1 give hits of 10, 20, 30.
                    nowHurt += hurt * hurtRate;
                }
                else
                {
                    // Compound growth: the same values give hits of 10, 20, 40.
                    nowHurt += nowHurt * hurtRate;
                }
            }
        }
        servant.MyDestroy(servant.owner, true);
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
    }
}
