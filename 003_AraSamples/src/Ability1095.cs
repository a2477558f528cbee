/*
 * Turns a SkillCreated into a falling object. The first Execute places it at its owner's last
 * target x and at height bornPos. MyTask then moves it vertically to len above the map's
 * lower-left marker at speed len / time, pausing while frozen, and destroys it when it arrives.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 移动偏移
/// </summary>
public class Ability1095 : AbilityBase
{
    /// <summary>
    /// 生成位置
    /// </summary>
    private float bornPos;
    /// <summary>
    /// 出现时间
    /// </summary>
    public float time;
    /// <summary>
    /// 出现长度
    /// </summary>
    public float len;

    SkillCreated skillCreated;

    private bool started = false;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        //数据配置时使用|，注意：不要再内部使用此符号
        string[] tempSplit = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[] { '|' });
        bornPos = System.Convert.ToSingle(tempSplit[0]);
        time = System.Convert.ToSingle(tempSplit[1]);
        len = System.Convert.ToSingle(tempSplit[2]);
    }


    public override void Execute(TAEventPara para)
    {
        skillCreated = null;
        base.Execute(para);
        if (started)
        {
            Debug.LogError("重复启动!"); return;
        }
        started = true;
        skillCreated = para.target.GetComponentInParent<SkillCreated>();
        if (skillCreated == null)
            Debug.Log("错误的目标");

        //生成流星
        Vector2 _vec = skillCreated.owner.lastTarget;
        skillCreated.transform.position = new Vector2(_vec.x, bornPos);

        sa.StartCzfTask(MyTask(skillCreated));
    }
    //开始移动
    System.Collections.IEnumerator MyTask(SkillCreated sc)
    {
        float speed = len / time;
        float y0 = sc.transform.position.y;
        float y1 = FightMap.current.leftDown.transform.position.y + len;
        // Run length in seconds, so t / cost goes from 0 to 1 in the Lerp. With y0 1, marker y 0,
        // len 4 and time 2: speed 2, y1 4 and cost 1.5.
        float cost = (y1 - y0) / speed;
        float t = 0;
        while (t <= cost)
        {
            yield return CzfFixedUpdateManager.wait;
            // Frozen ticks add no time, so a freeze delays the run rather than shortening it.
            if (!sc.status.IsFrozen())
            {
                t += CzfFixedUpdateManager.deltaTime;
                sc.transform.position = sc.transform.position.SetY(Mathf.Lerp(y0, y1, t / cost));
            }
            
        }
        skillCreated.MyDestroy(para.fromRole,true);
    }
}
