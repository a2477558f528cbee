/*
 * Spawns servants at a triggering target's position in timed waves until a total cap is reached.
 * Execute records the target and starts MyTask on the parent SkillCreated, once per start unless
 * repeat is enabled. MyTask spawns up to createCount servants per wave through
 * SkillServantManager. createdCount is shared across restarts until MyStart or MyStop resets it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 触发创建
/// 参数1:创建间隔时间(float)
/// 参数2:创建数量(int)
/// 参数3：创建servantid(string)
/// 参数4：创建最大次数
/// 参数5：可重复创建
/// 参数6：立即创建
/// </summary>
public class Ability1162 : AbilityBase
{
    private CzfCoroutine coro;
    private float createIntervalTime;
    private int createCount;
    private string servantID;
    private int maxCreateCount;
    private bool canRepeart;
    private bool immCreate;
    private SkillCreated sc;
    private bool isStart;
    private MonoBehaviour target;
    /// <summary>
    /// Counts individual servants created, not waves.
    /// </summary>
    private int createdCount;//已创建次数

    public Ability1162()
    {
    }

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        string[] para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        // Parameters in '|' order: interval, servants per wave, servant id, total cap, repeat on
        // trigger, spawn on the first tick.
        para.GetNextElement(out createIntervalTime, 1).GetNextElement(out createCount, 1).GetNextElement(out servantID, "null")
        .GetNextElement(out maxCreateCount, 1).GetNextElement(out canRepeart, false).GetNextElement(out immCreate, false);
    }
    public override void MyStart()
    {
        base.MyStart();
        sc = sa.GetComponentInParent<SkillCreated>();
        if (sc == null)
        {
            Debug.LogError("挂载错误");
            return;
        }
        isStart = false;
        target = null;
        createdCount = 0;
        sc.StopCzfTask(coro);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        // With repeat on, each trigger restarts the timer and can switch target, but createdCount
        // is kept, so the total cap still holds across triggers.
        if (canRepeart)
        {
            isStart = false;
            target = null;
            sc.StopCzfTask(coro);
        }
        if (!isStart)
        {
            target = para.target;
            if (target == null)
            {
                return;
            }
            if (sc == null)
            {
                return;
            }
            isStart = true;
            coro = sc.StartCzfTask(MyTask);
        }
    }
    private IEnumerator MyTask()
    {
        float runTime = 0;
        if (immCreate)
        {
            // Preloading a full interval makes the first wave come on the first tick.
            runTime += createIntervalTime;
        }
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            // The timer pauses while the target is null, including after the target object is
            // destroyed.
            if (target != null)
            {
                runTime += CzfFixedUpdateManager.deltaTime;
                if (runTime > createIntervalTime)
                {
                    runTime = 0;
                    // The loop only ends here, at the start of the wave after the cap is reached;
                    // e.g. createCount 3 and maxCreateCount 5 give waves of 3 and 2, and the third
                    // wave ends the task.
                    if (createdCount >= maxCreateCount)
                    {
                        break;
                    }
                    for (int i = 0; i < createCount; i++)
                    {
                        if (createdCount >= maxCreateCount)
                        {
                            break;
                        }
                        createdCount++;
                        // Each servant is spawned at the target's current position, with owner,
                        // charge and skill id taken from the SkillCreated.
                        SkillServantManager.current.GetServant(servantID, target.transform.position, sc.owner, sc.charge, sc.skillId);
                    }
                }
            }
        }
    }
    public override void MyStop()
    {
        base.MyStop();
        isStart = false;
        target = null;
        createdCount = 0;
        sc.StopCzfTask(coro);
    }
}
