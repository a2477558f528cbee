/*
 * Fires arrows once per activation at every live enemy role and every attackable enemy servant.
 * Execute resolves the shooting role and launch point from the target, then calls CreateArrow for
 * each enemy. CreateArrow pulls arrowCount arrows from the pool, hides them and hands them to
 * ArrowStart, which launches them one by one about 0.1 seconds apart on FightController's task
 * runner. All arrows from one Execute share one group list, and isUsed blocks repeats until
 * MyStart or MyStop resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ability1082 : AbilityBase
{
    private int arrowCount;

    private string arrowId;

    private string[] tags;

    /// <summary>
    /// Set by the first Execute and cleared by MyStart and MyStop, so one activation shoots only
    /// one volley.
    /// </summary>
    private bool isUsed;

    public Ability1082()
    {
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (this.isUsed)
        {
            return;
        }
        this.isUsed = true;
        RoleController role;
        Vector3 arrowPos;
        // A role shoots from its arrowPos transform; a SkillCreated shoots from its own position
        // on behalf of its owner; any other target throws.
        if (para.target is RoleController)
        {
            role = (RoleController)para.target;
            arrowPos = role.arrowPos.position;
        }
        else
        {
            if (!(para.target is SkillCreated))
            {
                throw new Exception("目标错误" + HashtableTool.ToJson(this.config, 0));
            }
            SkillCreated skillCreated = (SkillCreated)para.target;
            role = skillCreated.owner;
            arrowPos = skillCreated.transform.position;
        }
        // Every arrow of this volley shares this list through arrowsGroup, so a group-based
        // ability on one arrow can reach all the others.
        List<SkillArrow> arrowGroup = new List<SkillArrow>();
        using (Dictionary<int, RoleController>.ValueCollection.Enumerator enumerator = role.team.otherTeam.roles.Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                RoleController r = enumerator.Current;
                if (!r.death)
                {
                    this.CreateArrow(role, arrowPos, r.transform.position, arrowGroup);
                }
            }
        }
        using (List<SkillServant>.Enumerator enumerator2 = role.team.otherTeam.servants.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                SkillServant servant = enumerator2.Current;
                // Servants that are destroyed, have no harmAble, or have type 2 are skipped.
                if (!servant.isDestory && servant.harmAble != null && servant.type != 2)
                {
                    bool cantAttack = false;
                    // A servant whose '|'-separated myTag exactly matches any configured tag is
                    // not shot; with no tags configured, every remaining servant is shot.
                    string[] array = this.tags ?? new string[0];
                    for (int i = 0; i < array.Length; i++)
                    {
                        string tag = array[i];
                        string[] temp = servant.myTag.Split(new char[]{'|'});
                        string[] array2 = temp;
                        for (int j = 0; j < array2.Length; j++)
                        {
                            string str = array2[j];
                            if (str == tag)
                            {
                                cantAttack = true;
                                break;
                            }
                        }
                        if (cantAttack)
                        {
                            break;
                        }
                    }
                    if (!cantAttack)
                    {
                        this.CreateArrow(role, arrowPos, servant.transform.position, arrowGroup);
                    }
                }
            }
        }
    }

    public override void MyStart()
    {
        base.MyStart();
        this.isUsed = false;
    }

    public override void MyStop()
    {
        base.MyStop();
        this.isUsed = false;
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // abilitynumber is 'arrowCount|arrowId[|comma-separated tags]'; the count must parse as an
        // int and the id must not be empty.
        string abilitynumber = HashtableTool.GetVal<string>(config, "abilitynumber", null);
        if (StringTool.IsNullOrEmpty(abilitynumber))
        {
            throw new Exception("abilitynumber 字段不能为空," + HashtableTool.ToJson(config, 0));
        }
        string[] par = abilitynumber.Split(new char[]{'|'});
        if (!int.TryParse(par[0], out this.arrowCount))
        {
            throw new Exception("abilitynumber 格式错误,第1项不能转换为int " + HashtableTool.ToJson(config, 0));
        }
        if (par.Length < 2)
        {
            throw new Exception("abilitynumber 格式错误,没有第二项 " + HashtableTool.ToJson(config, 0));
        }
        this.arrowId = par[1];
        if (StringTool.IsNullOrEmpty(this.arrowId))
        {
            throw new Exception("abilitynumber 格式错误,箭矢ID不能为空" + HashtableTool.ToJson(config, 0));
        }
        if (par.Length > 2)
        {
            string str3 = par[2];
            if (!string.IsNullOrEmpty(str3))
            {
                this.tags = str3.Split(new char[]{','});
            }
        }
    }

    private void CreateArrow(RoleController role, Vector3 arrowPos, Vector3 pos, List<SkillArrow> arrowGroup)
    {
        List<SkillArrow> list = new List<SkillArrow>();
        // Arrows are aimed from arrowPos toward pos but deactivated, so none flies until
        // ArrowStart calls MyStart. For example, arrowCount 3 against two enemies gives six arrows
        // in one group.
        for (int i = 0; i < this.arrowCount; i++)
        {
            SkillArrow arrow = SkillArrowManager.current.GetArrow(this.arrowId, 0f, this.para.skillId, role);
            arrow.Init(role, arrowPos, pos);
            arrow.arrowsGroup = arrowGroup;
            arrowGroup.Add(arrow);
            list.Add(arrow);
            arrow.gameObject.SetActive(false);
        }
        // Each enemy gets its own launch task, so the per-enemy sequences run in parallel.
        MonoBehaviourTool.StartCzfTask(FightController.current, this.ArrowStart(list, role), null);
    }

    private IEnumerator ArrowStart(List<SkillArrow> createdArrow, RoleController role)
    {
        float time = 0f;
        for (int i = 0; i < createdArrow.Count; i++)
        {
            SkillArrow arrow = createdArrow[i];
            // Arrows destroyed while waiting are skipped, but the 0.1 second wait still follows
            // each slot.
            if (!(arrow == null) && !(arrow.gameObject == null))
            {
                if (arrow.owner.OnAttackArrow != null)
                {
                    arrow.owner.OnAttackArrow(arrow);
                }
                arrow.MyStart(role);
            }
            time = 0f;
            // The loop uses <=, so the wait ends on the first fixed step where the total time goes
            // past 0.1.
            while (time <= 0.1f)
            {
                yield return CzfFixedUpdateManager.wait;
                time += CzfFixedUpdateManager.deltaTime;
            }
        }
    }
}
