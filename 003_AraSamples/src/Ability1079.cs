/*
 * Hides a target only when it belongs to a team other than the local player's, and restores it
 * later. Execute resolves the target's team, then disables the target's enabled renderers and, for
 * a role, its HP slider and name. MyStop re-enables whatever was recorded, and MyStart resets that
 * record before each activation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ability1079 : AbilityBase
{
    private RoleController role;

    private List<Renderer> list = new List<Renderer>();

    public Ability1079()
    {
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        Team team;
        // The team comes straight from a RoleController or from a SkillCreated through GetTeam;
        // any other target type throws with its transform path.
        if (para.target is RoleController)
        {
            team = ((RoleController)para.target).team;
        }
        else
        {
            if (!(para.target is SkillCreated))
            {
                throw new Exception("未知目标:" + TrasformTool.GetPath(para.target.transform));
            }
            team = ((SkillCreated)para.target).GetTeam();
        }
        // Targets on the player's own team (FightController's roleController) stay visible, so
        // nothing is recorded and MyStop has nothing to restore.
        if (team != FightController.current.roleController.team)
        {
            Renderer[] components = para.target.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < components.Length; i++)
            {
                Renderer renderer = components[i];
                if (renderer != null && renderer.enabled)
                {
                    renderer.enabled = false;
                    this.list.Add(renderer);
                }
            }
            if (para.target is RoleController)
            {
                this.role = (RoleController)para.target;
                this.role.hpSlider.gameObject.SetActive(false);
                this.role.nameShow.gameObject.SetActive(false);
            }
        }
    }

    public override void MyStart()
    {
        base.MyStart();
        this.list.Clear();
        this.role = null;
    }

    public override void MyStop()
    {
        base.MyStop();
        using (List<Renderer>.Enumerator enumerator = this.list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Renderer current = enumerator.Current;
                if (current != null)
                {
                    current.enabled = true;
                }
            }
        }
        if (this.role != null)
        {
            this.role.hpSlider.gameObject.SetActive(true);
            this.role.nameShow.gameObject.SetActive(true);
        }
    }
}
