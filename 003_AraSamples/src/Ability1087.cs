/*
 * Attaches the configured servant (buffId) to arrows of the target role's team while the ability
 * runs. Execute hooks the team's OnArrowStart event and also attaches to every arrow, not yet
 * destroyed, that team roles already hold. ArrowStart covers arrows started later, and MyStop
 * unhooks the event.
 */
using System;
using System.Collections;

public class Ability1087 : AbilityBase
{
    private string buffId;

    private Team team;

    private RoleController role;

    public Ability1087()
    {
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        // Targets that are not roles throw with their transform path; a role without a team is
        // accepted but nothing changes.
        if (para.target != null && para.target is RoleController)
        {
            this.role = (RoleController)para.target;
            this.team = this.role.team;
            if (this.team != null)
            {
                // Unsubscribing before subscribing keeps exactly one handler when Execute fires
                // more than once.
                this.team.OnArrowStart -= new CzfEvent<SkillArrow>(this.ArrowStart);
                this.team.OnArrowStart += new CzfEvent<SkillArrow>(this.ArrowStart);
                foreach (RoleController roleController in this.team.roles.Values)
                {
                    foreach (SkillArrow iArrow in roleController.arrows)
                    {
                        if (!iArrow.isDestory)
                        {
                            // Attachments are credited to the target role and use the current
                            // activation's charge and skill id.
                            SkillServantManager.current.ServantAddToTarget(this.buffId, this.role, iArrow, para.charge, para.skillId, false, null);
                        }
                    }
                }
                return;
            }
            return;
        }
        else
        {
            throw new Exception("目标错误" + TrasformTool.GetPath(para.target.transform));
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (this.team != null)
        {
            this.team.OnArrowStart -= new CzfEvent<SkillArrow>(this.ArrowStart);
        }
    }

    private void ArrowStart(SkillArrow arrow)
    {
        SkillServantManager.current.ServantAddToTarget(this.buffId, this.role, arrow, this.para.charge, this.para.skillId, false, null);
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string abilitynumber = HashtableTool.GetVal<string>(config, "abilitynumber", null);
        if (StringTool.IsNullOrEmpty(abilitynumber))
        {
            throw new Exception("Ability1087 配置不能为空 " + HashtableTool.ToJson(config, 0));
        }
        // Only the first '|' item is used, as buffId.
        this.buffId = abilitynumber.Split(new char[]{'|'})[0];
    }
}
