/*
 * Handles a hit on a spawned skill object. Execute finds a SkillCreated on the event target, plays
 * the configured effect at the target's position, and destroys the object at once. The destroy
 * call passes the owner of the SkillCreated above this ability. If no SkillCreated is found, an
 * error is logged.
 */
using UnityEngine;
using System.Collections;
using System;

using LitJson;
using WelviTor;
using PrideNor;
//子弹碰撞播放特效
public class Ability1142 : AbilityBase
{
    public string effect;

    public Ability1142()
        : base()
    {
       
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // The only field is the effect name. With RemoveEmptyEntries, an empty config gives no
        // fields and so string.Empty, which means no effect is played.
        string[] arr = HashtableTool.GetVal<System.String>(config, "abilitynumber").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        if(arr.Length >= 1)
        {
            effect = arr[0];
        }
        else
        {
            effect = string.Empty;
        }
    }
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        //子弹碰撞效果
        SkillCreated created;
        // The target can be the SkillCreated itself or an object carrying one.
        if(para.target is SkillCreated)
        {
            created = para.target as SkillCreated;
        }
        else
        {
            created = para.target.GetComponent<SkillCreated>();
        }
        if (created != null)
        {
            if(effect != string.Empty && effect != null)
            {
                EffectManager.current.CreateEffect(effect, para.target.transform.position, Quaternion.identity, FightController.current.transform, true);
            }
            // Destruction is attributed to the owner of the SkillCreated above sa.
            SkillCreated harmCreated = sa.GetComponentInParent<SkillCreated>();

            //无视创建的物品销毁，直接销毁
            created.MyDestroy(harmCreated.owner, true);
        }
        else
        {
            Debug.LogError("目标错误：" + para.target.name);
        }
    }
}
