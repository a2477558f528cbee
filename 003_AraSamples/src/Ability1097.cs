/*
 * Makes the target servant pulse: it grows from minSize to maxSize over changeTime, holds that
 * size through a coolTime pause, then restarts from minSize. Execute takes the servant, resets the
 * cycle, starts MyTask on it and moves it under the other team's plat; MyStop stops the task.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 锄头超大
/// </summary>
public class Ability1097 : AbilityBase
{
    /// <summary>
    /// 大小
    /// </summary>
    public float minSize;
    public float maxSize;
    /// <summary>
    /// 变化时间
    /// </summary>
    public float changeTime;
    /// <summary>
    /// 冷却时间
    /// </summary>
    public float coolTime;

    SkillServant servant;
    CzfCoroutine myTask;
    bool isColling = false;//是否在冷却
    float collTimer = 0;//当前的冷却时间
    float currentSize;//当前的size
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        //数据配置时使用|，注意：不要再内部使用此符号
        string[] tempSplit = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[] { '|' });
        minSize = System.Convert.ToSingle(tempSplit[0]);
        maxSize = System.Convert.ToSingle(tempSplit[1]);
        changeTime = System.Convert.ToSingle(tempSplit[2]);
        coolTime = System.Convert.ToSingle(tempSplit[3]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);

        MonoBehaviour monoTar = para.target;
        if (monoTar is SkillServant)
        {
            servant = (SkillServant)monoTar;
        }
        else
        {
            Debug.LogError("目标错误");
            return;
        }
        isColling = false;
        currentSize = minSize;
        myTask = servant.StartCzfTask(MyTask());

        //设置它的父类
        servant.transform.parent = servant.team.otherTeam.plat;
    }

    private System.Collections.IEnumerator MyTask()
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;

            if (!isColling)//不是在冷却
            {
                // Growth per tick is (maxSize - minSize) * deltaTime / changeTime: sizes 1 to 3
                // over 2 seconds at deltaTime 0.02 give 0.02 per tick, about 100 ticks.
                float speed = (maxSize - minSize) / changeTime / (1f / CzfFixedUpdateManager.deltaTime);
                // Scale is set before the size changes, so at the top the servant keeps its
                // largest scale through the whole cooldown and drops to minSize only on the first
                // tick after it.
                servant.transform.localScale = Vector3.one * currentSize;
                if (currentSize >= maxSize)
                {
                    currentSize = minSize;
                    isColling = true;
                }
                else
                {
                    currentSize += speed;
                }
            }
            else
            {
                // The timer resets when cooling ends, so each pause lasts about coolTime.
                if (collTimer >= coolTime)
                {
                    isColling = false;
                    collTimer = 0;
                }
                else
                {
                    collTimer += CzfFixedUpdateManager.deltaTime;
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
        myTask = null;
    }
}
