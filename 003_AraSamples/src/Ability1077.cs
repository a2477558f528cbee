/*
 * Toggles a servant for the target role. The first Execute spawns the configured servant at the
 * target's position. A later Execute, while that servant is still in the target's team list, plays
 * an effect, moves the target onto the servant's position and destroys the servant. LoadConfig
 * must run first so that servantId is set.
 */
using System;
using System.Collections;
using UnityEngine;

public class Ability1077 : AbilityBase
{
    public string servantId;

    public Ability1077()
    {
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        RoleController target = (RoleController)para.target;
        SkillServant servantFormy = null;
        // Only a servant owned by this target and made from the configured prefab id counts;
        // servants of teammates or of other prefabs are ignored.
        foreach (SkillServant servant in target.team.servants)
        {
            if (servant.owner == target && servant.perfabId == this.servantId)
            {
                servantFormy = servant;
                break;
            }
        }
        if (servantFormy == null)
        {
            SkillServantManager.current.GetServant(this.servantId, target.transform.position, target, para.charge, para.skillId, null);
        }
        else
        {
            EffectManager.current.CreateEffect("100005_bj03_fx", target.effectParent.position, target.effectParent.rotation, FightController.current.transform, true);
            // The position is copied before MyDestroy, so the target lands where the servant
            // stood.
            target.transform.position = servantFormy.transform.position;
            servantFormy.MyDestroy(target, true);
        }
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] par = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[]{'|'});
        this.servantId = par[0];
    }
}
