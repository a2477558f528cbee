/*
 * Deals repeated damage from a falling servant. When Execute receives a SkillServant that carries
 * FreeFall, a fixed-step loop starts on that servant. While FreeFall reports a current stage, the
 * loop adds up time, and each time the total passes the interval it harms that stage's servant,
 * but only if it is on another team. MyStop ends the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
 
/// <summary>
/// 技能组件 - 伤害光柱
/// </summary>
public class Ability1101 : AbilityBase
{
    /// <summary>
    /// 伤害间隔
    /// </summary>
    public float time;
    /// <summary>
    /// 伤害值
    /// </summary>
    public float damage;
    CzfCoroutine myTask;
    CzfCoroutine task;

    /// <summary>
    /// 召唤物
    /// </summary>
    SkillServant servant;
    /// <summary>
    /// 下坠辅助
    /// </summary>
    FreeFall freeFall;

    /// <summary>
    /// 当前作用时间
    /// </summary>
    float timer;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // abilitynumber is read as "interval|damage": "0.5|20" gives time 0.5 and damage 20.
        string[] arr =  HashtableTool.GetVal<string>(config, "abilitynumber",null).Split('|');
        time =Convert.ToSingle(arr[0]) ;
        damage =Convert.ToSingle( arr[1]) ;
    }

    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if(servant == null || servant.owner == null)
        {
            Debug.LogError("挂载错误");
            return;
        }
    }

    /// <summary>
    /// 执行
    /// </summary>
    /// <param name="para"></param>
    public override void Execute(TAEventPara para)
	{
		base.Execute(para);

		if(para.target is SkillServant)
		{
            SkillServant _servant=(SkillServant)para.target;
            freeFall = _servant.GetComponent<FreeFall>();
            if (freeFall != null)
            {
                // This replaces the servant found in MyStart, so team checks and damage credit use
                // the target servant.
                servant = _servant;
            }
            else
            {
                Debug.LogError($"召唤物 ：{servant} 无 FreeFall.cs 组件 ");
                return;
            }

		}
		else
		{
			Debug.LogError("挂载目标错误 只能挂载到召唤物上");
			return;
		}
        // Stopping the old task first means a repeated Execute restarts the loop instead of
        // running two loops on one servant.
        MonoBehaviourTool.StopCzfTask(servant, task);
        task = MonoBehaviourTool.StartCzfTask(servant, MyTask());
    }

    private IEnumerator MyTask()
    {
        while(true)
        {
            yield return CzfFixedUpdateManager.wait;

            
            if(freeFall.nowStage!=null)
            {
                // A hit comes on the step after timer first exceeds time, and that step resets
                // timer instead of adding to it, so hits come roughly one step later than time
                // alone suggests.
                if (timer <= time)
                {
                    timer += CzfFixedUpdateManager.deltaTime;
                    
                }
                else
                {
                    timer = 0;
                    
                    SkillServant _servant = freeFall.nowStage.servant;

                    if(_servant.GetTeam() != servant.GetTeam())
                    {
                        _servant.harmAble.Harm(damage, servant);
                    }
                }
            }
            else
            {
                // Leaving a stage discards the partial count, so the interval starts over from
                // zero on the next stage.
                timer = 0;
            }

            
        }
    }

    /// <summary>
	/// 数据停止
	/// </summary>
	public override void MyStop()
	{
		base.MyStop();
        MonoBehaviourTool.StopCzfTask(servant, task);
        task = null;
	}
}
