/*
 * Sends a SkillCreated in a straight line. The first Execute starts MyTask on it, which turns it
 * to face its owner's last target and then moves it that way on every fixed tick unless frozen,
 * until MyStop ends the task.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 使 流星直线自转 交给 地图进行停火 
/// </summary>
public class Ability1098 : AbilityBase
{
    /// <summary>
    /// 移动速度
    /// </summary>
    public float speed;

    private bool started = false;
    SkillCreated skillCreated;
    CzfCoroutine coro;
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        //数据配置时使用|，注意：不要再内部使用此符号
        string[] tempSplit = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[] { '|' });
        speed = System.Convert.ToSingle(tempSplit[0]);

    }


    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (started)
        {
            Debug.LogError("重复启动!"); return;
        }
        started = true;

       
        if (para.target is SkillCreated)
        {
            skillCreated = (SkillCreated)para.target;
        }
        else
        {
            Debug.LogError("错误的目标"); return;
        }
        coro = skillCreated.StartCzfTask(MyTask());
    }

    IEnumerator MyTask()
    {
        Vector3 temp = (Vector3)skillCreated.owner.lastTarget - skillCreated.transform.position;
        // The direction is taken once, so later changes to lastTarget do not steer the object.
        Vector3 tarPos = temp.normalized;//移动终点
        skillCreated.transform.rotation = Quaternion.identity.SetZ(-VectorTool.GetAngle(Vector3.right, tarPos));//转到相应的角度

        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            if (skillCreated.status.IsFrozen())
                continue;
            // speed is a distance per tick, not per second, since deltaTime is not applied: speed
            // 0.1 at a 0.02 second step is 5 units per second.
            skillCreated.transform.Translate(tarPos * speed, Space.World);
        }
    }

    /// <summary>
    /// 技能结束时的回调（一般用作清除数据和移除特效）
    /// </summary>
    public override void MyStop()
    {
        base.MyStop();
        skillCreated.StopCzfTask(coro);
    }


}
