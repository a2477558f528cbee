/*
 * Runs one use of a skill. UseSkill starts UseSkillTask, which builds the levelled config, loads
 * affixes, plays the attack animation, effects and sound, and waits out the lead time. It then
 * fires arrows one by one, spawns servants, spends anger for category 3 and raises OnAfterUse. The
 * config in info is rebuilt from GamePara.skillTemplate on every use. All waits step on
 * CzfFixedUpdateManager's ticks and deltaTime.
 */
using System;
using System.Security;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill : MonoBehaviour
{
    /// <summary>
    /// The config's "category": 1 a card skill, 3 the anger skill, 4 the normal attack (3 and 4 take the role's level)
    /// </summary>
    public enum Type
    {
        attack = 1,
        attack3 = 3,
        attack2 = 4
    }

    /// <summary>
    /// The config's "aimtype"
    /// </summary>
    public enum AimType
    {
        parabolic = 1
    }

    /// <summary>
    /// Raised at the end of each use with the role, the charge and this skill's own id.
    /// </summary>
    public CzfEvent<RoleController,float,int> OnAfterUse;

    /// <summary>
    /// Raised once per started arrow with the role, the arrow, the skill level as a float, and 0.
    /// </summary>
    public CzfEvent<RoleController, SkillArrow, float, int> OnUse;

    public int skillId;

    private Hashtable info;

    private Transform affixs;

    private List<SkillAffix> affixsList = new List<SkillAffix>();


    public static Hashtable GetChargeInfo(Hashtable info,float charge)
    {
        return HashtableTool.HtClone(info);
    }


    /// <summary>
    /// Returns info unchanged when there is no role or the role has no level for skillId. Otherwise
    /// GamePara builds the levelled config.
    /// </summary>
    public static Hashtable GetLvUpInfo(Hashtable info, RoleController role,int skillId)
    {
        if (role == null) return info;
        int skillLv = role.GetSkillLv(skillId);
        if (skillLv<=0)
        {
            return info;
        }
        else
        {
            return GamePara.GetLvUpInfo(info, skillLv, skillId);
        }
    }


    /// <summary>
    /// Rebuilds the affixes for a new use. info becomes a shallow Hashtable copy of ht, and the
    /// container is created only once. The old affixes are destroyed before the container's
    /// children are cleared, and each new affix is started at once.
    /// </summary>
    public virtual void LoadConfig(Hashtable ht, float charge, RoleController role,int skillId)
    {
        this.info = (Hashtable)ht.Clone();
        if (affixs == null)
        {
            affixs = new GameObject("affixs").transform;
            affixs.SetParent(transform);
        }
        foreach (var item in affixsList)
        {
            item.MyDestroy();
        }
        affixsList.Clear();
        TrasformTool.ClearChildren(affixs);
        // Ids are split on '|' and empty parts are skipped, so "12||15" yields two affixes and an
        // empty affixid yields none.
        string[] affixIDs = HashtableTool.GetVal<string>(info, "affixid").Split('|');
        if (affixIDs != null && affixIDs.Length > 0)
        {
            foreach (string affixID in affixIDs)
            {
                if (affixID != string.Empty)
                {
                    SkillAffix affi = SkillAffixManager.current.GetAffix(affixID, charge, role, skillId, affixs);
                    affi.MyStart();
                    affixsList.Add(affi);
                }
            }
        }

    }

    public virtual void UseSkill(RoleController role, Vector2 pos, Vector2 arrowPos,Vector2 rolePos,float charge, int fromSkillID)
    {
        this.StartCzfTask(this.UseSkillTask(role, pos, arrowPos, rolePos, charge, fromSkillID));
    }

    /// <summary>
    /// The level comes from fromSkillID while the template comes from skillId, so a skill triggered
    /// by another skill uses the triggering skill's level.
    /// </summary>
    private IEnumerator UseSkillTask(RoleController role, Vector2 pos, Vector2 arrowPos, Vector3 rolePos, float charge,int fromSkillID)
    {
        role.lastTarget = pos;
        role.lastArrowPos = arrowPos;
        int skillLv = 0;
        if (role != null)
        {
           skillLv = role.GetSkillLv(fromSkillID);
        }
        info = GamePara.skillTemplate[skillId];
        info = GamePara.GetLvUpInfo(info, skillLv,skillId);
        LoadConfig(info, charge, role, fromSkillID);
        // The role's status receives the same levelled config that drove LoadConfig.
        role.status.ChangeSkillInfo(info);
        int aimType = HashtableTool.GetVal<int>(info, "aimtype");
        string action = HashtableTool.GetVal<string>(info, "action", null);
        float angle = role.GetAngle(pos, aimType);
        role.roleBase.Attack(action, angle);
        string startEffect = HashtableTool.GetVal<string>(info, "starteffect");
        if (startEffect != string.Empty && startEffect != null)
        {
            EffectManager.current.CreateEffect(startEffect, role.effectParent.position, role.effectParent.rotation, role.effectParent, true);
        }
        string bowEffect = HashtableTool.GetVal<string>(info, "boweffect");
        if (bowEffect != string.Empty && bowEffect != null)
        {
            EffectManager.current.CreateEffect(bowEffect, role.bowPos.position, role.bowPos.rotation, FightController.current.transform, true);
        }
        string startsound = HashtableTool.GetVal<string>(info, "startsound", null);
        if (startsound != string.Empty && startsound != null)
        {
            ZSoundTool.instance.PlaySound(startsound, ZSoundTool.SoundType.fight);
        }
        // ignoreTrans is held true only across the lead-time wait below.
        role.roleTrans.ignoreTrans = true;
        float time = 0;
        float leadtime = HashtableTool.GetVal<float>(info, "leadtime");
        // The check is <=, so even a lead time of 0 waits one fixed tick.
        while (time <= leadtime)
        {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
        }
        role.roleTrans.ignoreTrans = false;
        role.HiddenArrow();
        // number sets both the arrow count and how many servants of each id are spawned.
        int count = HashtableTool.GetVal<int>(info, "number");
        float recoil = HashtableTool.GetVal<float>(info, "recoil");
        if (recoil > 0)
        {
            role.roleTrans.SetRecoil(recoil);
        }
        string arrowId = HashtableTool.GetVal<string>(info, "bow", null);
        if (arrowId != null && arrowId != string.Empty)
        {
            // All arrows are created first, inactive and sharing one arrowGroup list, so each
            // arrow's group is complete before any of them starts.
            var createdArrow = new List<SkillArrow>();
            var arrowGroup = new List<SkillArrow>();
            for (int i = 0; i < count; i++)
            {
                SkillArrow arrow = SkillArrowManager.current.GetArrow(arrowId, charge, fromSkillID,role);
                arrow.Init(role, arrowPos, pos);
                arrow.arrowsGroup = arrowGroup;
                arrowGroup.Add(arrow);
                createdArrow.Add(arrow);
                arrow.gameObject.SetActive(false);
            }
            // Arrows then start one at a time. The owner's OnAttackArrow hook runs before MyStart,
            // and a wait of just over 0.1s follows each arrow, the last one included.
            for (int i=0;i< createdArrow.Count;i++)
            {
                var arrow = createdArrow[i];
                if(arrow!=null && arrow.gameObject!=null)
                {
                    if (arrow.owner.OnAttackArrow != null)
                    {
                        arrow.owner.OnAttackArrow(arrow);
                    }
                    arrow.MyStart(role);
                    if(OnUse!=null)
                        OnUse(role,arrow,skillLv,0);
                }
                time = 0;
                while (time<=0.1f)
                {
                    yield return CzfFixedUpdateManager.wait;
                    time += CzfFixedUpdateManager.deltaTime;
                }
            }
            
        }
        string servantidstr = HashtableTool.GetVal<string>(info, "servant");
        if (!StringTool.IsNullOrEmpty(servantidstr))
        {
            // Each servant id in the '|' list spawns count servants, and starget chooses where
            // they go.
            string[] servantids = servantidstr.Split('|');
            foreach (var servantid in servantids)
            {
                if(servantid!=null && servantid!=string.Empty)
                {
                    var starget = HashtableTool.GetVal<int>(info, "starget");
                    for (int i = 0; i < count; i++)
                    {
                        if (starget == 1)
                        {
                            //跟随
                            SkillServantManager.current.ServantAddToTarget(servantid, role, role, charge, fromSkillID);
                        }
                        else if (starget == 2)
                        {
                            //随机在前方
                            Hashtable ht = GamePara.skillServant[servantid];
                            Vector2 p;
                            if (role.team == FightController.current.teamL)
                            {
                                // Servants are spread evenly on a circle whose radius is the
                                // servant's length. With count 4, integer math gives angles 0, 90,
                                // 180 and 270. Left-team roles add the offset and other roles
                                // subtract it, which mirrors the layout.
                                p = rolePos + VectorTool.Rotate(Vector3.right, 360 * i / count, Vector3.back) * HashtableTool.GetVal<float>(ht, "length");
                            }
                            else
                            {
                                p = rolePos - VectorTool.Rotate(Vector3.right, 360 * i / count, Vector3.back) * HashtableTool.GetVal<float>(ht, "length");
                            }
                            SkillServantManager.current.GetServant(servantid, p, role, charge, fromSkillID);
                        }
                        else if(starget==3)//中间
                        {
                            // starget 3 places the servant at the world origin.
                            SkillServantManager.current.GetServant(servantid, Vector3.zero, role, charge, fromSkillID);
                        }
                        else if (starget == 4)//脚下
                        {
                            Hashtable ht = GamePara.skillServant[servantid];
                            // starget 4 asks the map for a servant slot on the role's side near
                            // rolePos.
                            var sPos = FightMap.current.GetServantPos(role.team.left, rolePos);
                            if (sPos != null)
                            {
                                SkillServantManager.current.GetServantBySPos(servantid, sPos, role, charge, fromSkillID,null);
                            }
                            else
                            {
                                Debug.Log("not found!!!");
                                // continue skips the 0.1s wait for this servant, so the next one
                                // follows at once.
                                continue;
                            }
                        }
                        else if (starget == 6)//丢到另一边
                        {
                            Hashtable ht = GamePara.skillServant[servantid];
                            Vector2 p;
                            if (role.team == FightController.current.teamL)
                            {
                                p = rolePos + VectorTool.Rotate(Vector3.right, 360 * i / count, Vector3.back) * HashtableTool.GetVal<float>(ht, "length");
                            }
                            else
                            {
                                p = rolePos - VectorTool.Rotate(Vector3.right, 360 * i / count, Vector3.back) * HashtableTool.GetVal<float>(ht, "length");
                            }
                            // starget 6 uses the same circular offset as 2 but spawns through
                            // GetServantInTeam.
                            SkillServantManager.current.GetServantInTeam(servantid, p, role, charge, fromSkillID);
                        }
                        else
                        {
                            // Any other starget value spawns the servant at the aimed position
                            // pos.
                            SkillServantManager.current.GetServant(servantid, pos, role, charge, fromSkillID);
                        }
                        time = 0;
                        while (time <= 0.1f)
                        {
                            yield return CzfFixedUpdateManager.wait;
                            time += CzfFixedUpdateManager.deltaTime;
                        }
                    }
                }
            }
        }
        if (HashtableTool.GetVal<int>(info, "category") == 3)
        {
            // Anger is spent by passing the negative of the role's current anger.
            FightController.current.ChangeAnger(role, -role.anger);
        }
        if (OnAfterUse != null)
            OnAfterUse(role,charge,skillId);
        // The role's target is released only after every arrow and servant has been issued and
        // OnAfterUse has run.
        role.UnSetTarget();
    }

    /// <summary>
    /// ContextMenu adds this to the component's inspector menu, where it logs the current info as
    /// JSON.
    /// </summary>
    [ContextMenu("DebugInfo")]
    void DebugInfo()
    {
        Debug.Log(HashtableTool.ToJson(info));
    }

}
