/*
 * Makes a servant take arrow hits through this ability and explode when a hit deals at least its
 * remaining hp. Execute finds the arrow from the event target and reads the damage from the
 * arrow's "sharp" entry. It applies that damage to the servant's harmAble. When the damage is at
 * least the hp the servant had before the hit and boxId is set, it asks SkillServantManager to
 * spawn an explosion at the servant's position.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 当注射器的剩余血量小于等于某个值后自爆
/// </summary>
public class Ability1174 : AbilityBase
{
    /// <summary>
    /// 爆炸伤害
    /// </summary>
    public float harm;
    /// <summary>
    /// 0代表范围伤害
    /// </summary>
    public int type;
    /// <summary>
    /// 爆炸范围
    /// </summary>
    public float range;
    /// <summary>
    /// 爆炸效果
    /// </summary>
    public string effect;
    /// <summary>
    /// 爆炸音效
    /// </summary>
    public string sound;
    /// <summary>
    /// 判定框id
    /// </summary>
    public string boxId;

    private SkillServant servant;

    public override void LoadConfig(Hashtable config)
	{
		base.LoadConfig(config);
		string[] paramArray = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
		// With the defaults boxId is null, so no explosion spawns unless the sixth parameter is
		// given.
		paramArray.
            GetNextElement(out harm,0).                                     //爆炸伤害
            GetNextElement(out type, 0).                                    //爆炸范围类型：包括原地范围伤害
            GetNextElement(out range, 0.8f).                                //爆炸范围
            GetNextElement(out effect, null).                               //爆炸特效
            GetNextElement(out sound, null).                                //爆炸音效
			GetNextElement(out boxId, null);								//判定区域
    }

    public override void MyStart()
	{
		base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if(servant == null)
        {
            Debug.Log("Ability1174只能使用在召唤物身上");
            return;
        }
		if(servant.harmAble == null) {
			return;
		}
	}

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if(para.target == null)
            return;
        SkillArrow arrow;
        if(para.target is SkillArrow)
            arrow = para.target as SkillArrow;
        else
            arrow = para.target.GetComponentInParent<SkillArrow>();
        if(arrow == null)
            return;
        // Both the servant and its harmAble are needed; without them the hit is ignored.
        if(servant == null || servant.harmAble == null)
            return;
        float newHp = HashtableTool.GetVal<float>(arrow.info, "sharp");
        // Read before Harm is applied, so the comparison below uses the hp from before the hit.
        float oldHp = servant.harmAble.slider.value;
        if(!arrow.HitDiff(oldHp))
        {
            //用来修正弓箭伤害,多弓箭造成的伤害可不要
            arrow.HitSharp(oldHp);
        }
        servant.harmAble.Harm(newHp, arrow.owner);
        // Example: with 40 hp left, a 50-damage arrow gives 40 <= 50 and the servant explodes; a
        // 30-damage arrow does not.
        if(oldHp <= newHp && boxId != null)
        {
            SkillServantManager.current.GetBoomServant(servant.transform.position, harm, servant.owner, para.charge, para.skillId, type, range, effect, sound, boxId);
        }
    }
}
