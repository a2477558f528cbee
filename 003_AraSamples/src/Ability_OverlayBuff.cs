/*
 * Keeps a stacking buff on a summoned unit (SkillServant) and destroys that unit when its lifetime
 * runs out. Execute adds onceBuffLayer layers the first time each matching SkillCreated touches
 * it. AddBuffLayer clamps the count and raises OnBuffLayerChanged. MyTask runs on the servant,
 * advances the lifetime and idle timers each fixed step, and removes layers on an interval once
 * the servant has a target. LoadConfig must run before MyStart, and MyStop undoes MyStart's
 * subscription and coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 叠加buff———这层buff，继续存在继续时间
/// </summary>
public class Ability_OverlayBuff : AbilityBase
{
    /// <summary>
    /// 持续时间
    /// </summary>
    float continueTime;
    /// <summary>
    /// 触发时重置施法时间
    /// </summary>
    bool isUpdateTime;

    /// <summary>
    /// 增加的buff层数
    /// </summary>
    int onceBuffLayer;

    /// <summary>
    /// 减少buff的间隔时间
    /// </summary>
    float removeTime;
    /// <summary>
    /// 每次减少buff的层数
    /// </summary>
    int removeBuffLayer;

    string touchSCID;
    /// <summary>
    /// buff层数上限
    /// </summary>
    int maxLayer;
    /// <summary>
    /// buff层数初始值
    /// </summary>
    int defaultLayer;
    /// <summary>
    /// 当前buff层数
    /// </summary>
    public int BuffLayer { get; private set; }

    string buffID;
    public string BuffID { get { return buffID; } }
    public CzfEvent<string, int> OnBuffLayerChanged;

    List<SkillCreated> touchSCes = new List<SkillCreated>();

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // The nine '|'-separated values of abilitynumber fill the fields in the order of this
        // chain, so the config layout must follow the same order.
        string[] strs = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        ZMethodTool.GetNextElement(strs, out continueTime, 3)
                   .GetNextElement(out isUpdateTime, true)
                   .GetNextElement(out onceBuffLayer, 1)
                   .GetNextElement(out removeTime, 3)
                   .GetNextElement(out removeBuffLayer, 1)
                   .GetNextElement(out touchSCID, "null")
                   .GetNextElement(out maxLayer, 1)
                   .GetNextElement(out defaultLayer, 1)
                   .GetNextElement(out buffID, "null");
    }
    SkillServant servant;
    CzfCoroutine coro;
    public override void MyStart()
    {
        base.MyStart();

        // All per-run state is reset here, so a repeated MyStart begins with no target, zero
        // timers, an empty touched list and no listeners.
        target = null;
        servant = null;
        runTime = 0;
        nontAddBuffTime = 0;
        touchSCes.Clear();
        OnBuffLayerChanged = null;

        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null)
        {
            Debug.LogError("Ability_OverlayBuff挂载错误");
            return;
        }
        // Removing before adding keeps AddToTarget subscribed only once, even when MyStart runs
        // again.
        servant.OnAddToTarget -= AddToTarget;
        servant.OnAddToTarget += AddToTarget;
        BuffLayer = defaultLayer;
        // Any earlier timer is stopped first, so only one MyTask runs for this ability.
        MonoBehaviourTool.StopCzfTask(servant, coro);
        coro = MonoBehaviourTool.StartCzfTask(servant, MyTask());
    }
    /// <summary>
    /// 触发方法，当触发器某些条件满足时调用执行
    /// </summary>
    /// <returns></returns>
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target == null)
        {
            return;
        }
        SkillCreated other = para.target.GetComponentInParent<SkillCreated>();
        if (other == null)
        {
            return;
        }
        if (HashtableTool.GetVal<string>(other.info, "id") != touchSCID)
        {
            return;
        }
        // Each SkillCreated adds layers at most once per run, because this list is cleared only in
        // MyStart.
        if (touchSCes.Contains(other))
        {
            return;
        }
        touchSCes.Add(other);
        AddBuffLayer(onceBuffLayer);
    }
    void AddToTarget(MonoBehaviour mono)
    {
        this.target = mono;
    }
    /// <summary>
    /// 增加并计算buff的层数
    /// </summary>
    /// <param name="addBuffLayer"></param>
    public void AddBuffLayer(int addBuffLayer)
    {
        // The sum is clamped to 0..maxLayer; for example, BuffLayer 2 plus 2 with maxLayer 3 gives
        // 3.
        int layer = BuffLayer + addBuffLayer;
        if (layer < 0)
        {
            layer = 0;
        }
        else if (layer > maxLayer)
        {
            layer = maxLayer;
        }
        // Reaching a non-zero maximum resets the idle timer and so delays the next decay; with
        // isUpdateTime it also restarts the lifetime. This happens even when the layer was already
        // at maximum.
        if (layer > maxLayer || (layer == maxLayer && layer != 0))
        {
            if (isUpdateTime)
            {
                runTime = 0;
            }
            nontAddBuffTime = 0;
        }
        // The event fires only on a real change, so an addition that is fully clamped raises
        // nothing.
        if (BuffLayer != layer)
        {
            BuffLayer = layer;
            if (OnBuffLayerChanged != null)
            {
                OnBuffLayerChanged(buffID, BuffLayer);
            }
        }
    }
    MonoBehaviour target;
    /// <summary>
    /// 运行中时间
    /// </summary>
    float runTime = 0;
    /// <summary>
    /// 未增加buff时间
    /// </summary>
    float nontAddBuffTime = 0;

    IEnumerator MyTask()
    {
        while (runTime < continueTime)
        {
            yield return CzfFixedUpdateManager.wait;
            // Both timers advance even while there is no target, so the first decay can come on
            // the same step the target is set.
            runTime += CzfFixedUpdateManager.deltaTime;
            nontAddBuffTime += CzfFixedUpdateManager.deltaTime;
            if (this.target == null)
            {
                continue;
            }
            // For example, removeTime 3 and removeBuffLayer 1 drop one layer after each 3 s in
            // which maxLayer was not reached.
            if (nontAddBuffTime > removeTime)
            {
                nontAddBuffTime = 0;
                AddBuffLayer(-removeBuffLayer);
            }
        }
        // When the lifetime is over, the servant is destroyed together with its buff.
        servant.MyDestroy(servant.owner, true);
    }

    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            MonoBehaviourTool.StopCzfTask(servant, coro);
            servant.OnAddToTarget -= AddToTarget;
            OnBuffLayerChanged = null;
        }
    }
}
