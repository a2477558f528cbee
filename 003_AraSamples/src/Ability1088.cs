/*
 * Randomises a role's basic attack. The role's replaceSkill map gets an entry for skillId1, and
 * its value is redrawn from tarSkillId each time the role's OnAttackSkill event fires. Execute
 * acts only when the role's attackSkill equals skillId1; it registers the handler once and draws a
 * value at once. MyStop unhooks the handler and removes the entry.
 */
using System;
using System.Collections;
using UnityEngine;

public class Ability1088 : AbilityBase
{
    public int skillId1;

    public int[] tarSkillId;

    private RoleController role;

    public Ability1088()
    {
    }

    public override void MyStop()
    {
        if (this.role != null)
        {
            // Both the handler and the map entry are cleaned up only if Execute stored a role.
            this.role.OnAttackSkill = (CzfEvent)Delegate.Remove(this.role.OnAttackSkill, new CzfEvent(this.ChangeHeroAttackSkill));
        }
        base.MyStop();
        if (this.role != null)
        {
            this.role.status.replaceSkill.Remove(this.skillId1);
        }
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is RoleController)
        {
            this.role = (RoleController)para.target;
            if (this.role.attackSkill != this.skillId1)
            {
                Debug.LogError("角色物普通攻击 不是 ：" + this.skillId1);
                return;
            }
            // The entry starts out mapped to itself only when it is absent; the draw below
            // overwrites it right away.
            if (!this.role.status.replaceSkill.ContainsKey(this.skillId1))
            {
                this.role.status.replaceSkill.Add(this.skillId1, this.skillId1);
            }
            RoleController roleController = this.role;
            roleController.OnAttackSkill = (CzfEvent)Delegate.Remove(roleController.OnAttackSkill, new CzfEvent(this.ChangeHeroAttackSkill));
            RoleController roleController2 = this.role;
            roleController2.OnAttackSkill = (CzfEvent)Delegate.Combine(roleController2.OnAttackSkill, new CzfEvent(this.ChangeHeroAttackSkill));
            this.ChangeHeroAttackSkill();
            return;
        }
        Debug.LogError("目标错误:" + para.target.name);
    }

    private void ChangeHeroAttackSkill()
    {
        int index = FightController.Rand(0, this.tarSkillId.Length);
        this.role.status.replaceSkill[this.skillId1] = this.tarSkillId[index];
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] par = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[]{'|'});
        // abilitynumber is 'skillId1|alt1|alt2...', and every item after the first becomes a
        // candidate; for example, '100|201|202' gives the candidates {201,202}.
        this.tarSkillId = new int[par.Length - 1];
        this.skillId1 = Convert.ToInt32(par[0]);
        for (int i = 1; i < par.Length; i++)
        {
            this.tarSkillId[i - 1] = Convert.ToInt32(par[i]);
        }
    }
}
