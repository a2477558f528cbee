/*
 * Nudges a SkillCreated once: the first Execute moves the target right by rightLen and up by
 * upLen, and later calls only log an error.
 */
using UnityEngine;
using System;


/// <summary>
/// 天空坠物落坐标修正
/// </summary>
public class Ability1100 : AbilityBase
{
    /// <summary>
    /// 偏移
    /// </summary>
    public float upLen;
    public float rightLen;
    

    private SkillCreated skillCreated;
    private bool started = false;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        //数据配置时使用|，注意：不要再内部使用此符号
        string[] tempSplit = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[] { '|' });
        // Negative values move the object left or down.
        upLen = Convert.ToSingle(tempSplit[0]);
        rightLen = Convert.ToSingle(tempSplit[1]);

    }
    public override void Execute(TAEventPara para)
    {

        base.Execute(para);


        if (started)
        {
            Debug.LogError("重复启动!"); return;
        }

        started = true;

        if (para.target is SkillCreated) {
            skillCreated = (SkillCreated)para.target;
            SetPos();
        }
        else
        {
            Debug.LogError("错误的目标"); return;
        }
       
    }
    /// <summary>
    /// 设置坐标
    /// </summary>
    void SetPos()
    {
        // z is set to 0 whatever it was before.
        skillCreated.transform.position = new Vector3(skillCreated.transform.position.x + rightLen, skillCreated.transform.position.y + upLen,0);
    }
    

}
