/*
 * Freezes a created object and destroys it after a configured delay. Execute adds a frozen flag to
 * the target's status and starts a fixed-step countdown on it, which calls MyDestroy once the
 * timer reaches time. MyStop removes the flag and stops the countdown.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 召唤物延迟销毁
/// </summary>
public class Ability1105 : AbilityBase
{
    float time;

    /// <summary>
    /// 挂载的召唤物
    /// </summary>
    SkillCreated created;

    CzfCoroutine coro;

    /// <summary>
    /// 是否开始销毁和计时
    /// </summary>
    bool isUse;
    /// <summary>
    /// 销毁计时
    /// </summary>
    float timer;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        time = Convert.ToSingle(arr[0]);
    }

    public override void Execute(TAEventPara para)
    {
        // Resetting before the target check lets a repeated Execute restart the countdown.
        timer = 0;
        isUse = false;
        base.Execute(para);

        if (para.target is SkillCreated)
        {
            created = (SkillCreated)para.target;

            created.status.frozen.Add(true);
        }
        else
        {
            throw new System.Exception("目标错误:" + para.target.name);
        }

        coro = MonoBehaviourTool.StartCzfTask(created, MyTask());
    }

    private IEnumerator MyTask()
    {
        while (!isUse)
        {
            yield return CzfFixedUpdateManager.wait;
            // The check comes before the add, so time 0 destroys the object on the first step.
            if (timer < time)
            {
                timer += CzfFixedUpdateManager.deltaTime;
            }
            else
            {
                isUse = true;
                created.MyDestroy(created.owner, true);
            }
        }
    }

    /// <summary>
	/// 数据停止
	/// </summary>
	public override void MyStop()
	{
		base.MyStop();

        // created stays null if Execute never got a valid target, so there is nothing to unfreeze.
        if(created!=null)
        {
            created.status.frozen.Remove(true);
            MonoBehaviourTool.StopCzfTask(created, coro);
        }
    }
}
