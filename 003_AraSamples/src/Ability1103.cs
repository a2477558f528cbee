/*
 * Deals a one-time burst to the whole opposing side when executed on a SkillServant. Each living
 * enemy role and each eligible enemy servant takes the configured damage, scaled by the owner's
 * harm rate and credited to the servant, and also gets optional link and hit effects. A target
 * that is not a servant throws, with the config as JSON in the message.
 */
using System;
using System.Collections;
using UnityEngine;
/// <summary>
///渐变筑空
/// </summary>
public class Ability1103 : AbilityBase
{
    public float heroDamage;
    public float servantDamage;
    public string effect_born;
    public string effect_damage;
    RoleController owner;
    SkillServant servant;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // abilitynumber holds four fields, "heroDamage|servantDamage|bornEffect|damageEffect"; an
        // empty effect field turns that effect off in BornEffect.
        string[] split = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        heroDamage = Convert.ToSingle(split[0]);
        servantDamage = Convert.ToSingle(split[1]);
        effect_born = split[2];
        effect_damage = split[3];
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is SkillServant)
        {
            servant = (SkillServant)para.target;
            owner = servant.owner; 
        }
        else
        {
            throw new System.Exception("目标错误"+ HashtableTool.ToJson(config));
        }

        foreach (RoleController role in owner.team.otherTeam.roles.Values)
        {
            if(!role.death)
            {
                Damage(role, heroDamage);
                BornEffect(role);
            }

        }

        for (int i=0;i<owner.team.otherTeam.servants.Count;i++)
        {
            SkillServant other=owner.team.otherTeam.servants[i];
            // Servants that are destroyed, have no harmAble, or have type 2 take no damage and get
            // no effect.
            if(!other.isDestory&& other.harmAble!=null&& other.type != 2)
            {
                Damage(other, servantDamage);
                BornEffect(other);
            }
        }
    }

    void Damage(RoleController role,float val)
    {
		// The rate is read at each hit: heroDamage 100 with a harm rate of 1.2 deals 120.
		val*=owner.status.GetHarmRate();
        role.harmAble.Harm(val, servant);
    }
    void Damage(SkillServant ser,float val)
    {
		val*=owner.status.GetHarmRate();
        ser.harmAble.Harm(val, servant);
    }

    /// <summary>
    /// Creates the link effect and the hit effect for one target. A failed link effect returns
    /// early and so also skips the hit effect.
    /// </summary>
    void BornEffect( MonoBehaviour tar)
    {
        if(!StringTool.IsNullOrEmpty(effect_born))
        {
            // The link effect spawns at the source servant under the enemy plat, and StickyEffect
            // ties it between source and target.
            FightEffect effect_1 = EffectManager.current.CreateEffect(effect_born, servant.transform.position, Quaternion.identity, owner.team.otherTeam.plat);

            if (effect_1 == null)
            {
                Debug.LogError("effect_born  effect == null ");
                return;
            }

            StickyEffect stickyEffect = effect_1.transform.GetComponent<StickyEffect>();
            if (stickyEffect == null)
            {
                Debug.LogError("StickyEffect  == null ");
                return;
            }

            stickyEffect.Init(servant.transform, tar.transform, true, false);
        }

        if (!StringTool.IsNullOrEmpty(effect_damage))
        {
            // The hit effect is parented to the target, so it moves with it.
            FightEffect effect_2 = EffectManager.current.CreateEffect(effect_damage, tar.transform.position, Quaternion.identity, tar.transform);
            if (effect_2 == null)
            {
                Debug.LogError("effect_damage  effect == null ");
                return;
            }

        }
    }
}
