/*
 * Destroys each SkillCreated target it is executed on and counts down a configured limit. When the
 * limit runs out, the SkillCreated holding this ability destroys itself as well.
 */
using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// 消除子弹
/// </summary>
public class Ability1007 : AbilityBase {
    /// <summary>
    /// 消除数量
    /// </summary>
    public float count;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        count = Convert.ToSingle(arr[0]);
    }

    /// <summary>
    /// 消除子弹
    /// </summary>
    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is SkillCreated) {
            SkillCreated creater = sa.transform.GetComponentInParent<SkillCreated>();

            ((SkillCreated)para.target).MyDestroy(creater.owner);//销毁子弹
            // count is a float that persists across calls. For example, 2 lets two targets be
            // removed, and the holder goes with the second. A configured 0 or less removes the
            // holder on the first hit.
            count--;
            if (count <= 0) {
                creater.MyDestroy(creater.owner);//销毁自身
            }
        }
        else {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }
}
