/*
 * Destroys a SkillCreated target, first spawning the configured effect at its position under the
 * FightController transform when an effect id is set. The destruction is credited to the owner of
 * the SkillCreated that holds this ability.
 */
using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// 销毁子弹
/// </summary>
public class Ability1006 : AbilityBase {
    /// <summary>
    /// 子弹特效
    /// </summary>
    public string effect;
    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        effect = Convert.ToString(arr[0]);
    }

    /// <summary>
    /// 销毁子弹
    /// </summary>
    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is SkillCreated) {
            // A null or empty effect id skips the effect but still destroys the target.
            if (effect != string.Empty && effect != null) {
                EffectManager.current.CreateEffect(effect, para.target.transform.position,
                    Quaternion.identity,
                    FightController.current.transform);
            }
            // The destroyer is the SkillCreated above this ability in the hierarchy, not the
            // target itself.
            SkillCreated creater = sa.GetComponentInParent<SkillCreated>();

            ((SkillCreated)para.target).MyDestroy(creater.owner);//销毁子弹
        }
        else {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }
}
