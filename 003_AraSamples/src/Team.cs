/*
 * Represents one side of a fight: its roles keyed by id, its servants and stages, and a link to
 * the opposing team. The query methods scan these collections linearly on each call to pick a
 * nearest target, a nearest role, or the stage under a position, and the nearest-target queries
 * skip dead or destroyed entries. The NonSerialized fields ups and down must be assigned before
 * CheckStage is used.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Team
{
    // 占位用
    public CzfEvent<SkillArrow> OnArrowStart;

    public Dictionary<int, RoleController> roles = new Dictionary<int, RoleController>();

    public Team otherTeam;

    public Transform plat;
    public Transform rolePos;
    public bool left;

    public List<SkillServant> servants = new List<SkillServant>();
    public List<Stage> stageBases = new List<Stage>();
    [System.NonSerialized]
    public Stage stageBase;
    [System.NonSerialized]
    public LoadMap map;
    [System.NonSerialized]
    public Stage down;
    [System.NonSerialized]
    public List<Stage> ups;



    public Stage CheckStage(Vector3 position, float deltaLength)
    {
        // Picks the highest active stage in ups whose collider spans position.x and whose top is
        // no more than deltaLength above position.y, falling back to down. E.g. with y 2.8 and
        // deltaLength 0.3, a top at 3.0 qualifies but one at 3.5 does not. Equal tops let the
        // later stage win.
        Stage curStage = null;
        foreach (Stage stage in ups)
        {
            if (stage == null || stage.gameObject == null || !stage.gameObject.activeSelf) continue;
            if (!FloatTool.Between(position.x, stage.myCollider.bounds.min.x, stage.myCollider.bounds.max.x)) continue;
            if (curStage != null)
            {
                if (stage.myCollider.bounds.max.y < curStage.myCollider.bounds.max.y)
                {
                    continue;
                }
            }
            if (position.y < stage.myCollider.bounds.max.y - deltaLength)
            {
                continue;
            }
            curStage = stage;
        }
        if (curStage == null)
        {
            curStage = down;
        }
        return curStage;
    }

    public void AddRole(RoleController role)
    {
        // A moved role is first dropped from its old team, which may be this one; entries are
        // keyed by id, so a different role with the same id replaces the old one.
        if (role.team != null)
        {
            role.team.DelRole(role);
        }
        role.team = this;
        roles[role.id] = role;
    }
    public void DelRole(RoleController role)
    {
        if (roles != null)
        {
            // Removes by id alone, so whichever role currently holds that id is removed.
            roles.Remove(role.id);
        }
    }

    public RoleController GetRole()
    {
        RoleController ret = null;
        foreach (RoleController item in roles.Values)
        {
            if (item == null || item.gameObject == null) continue;
            if (ret != null)
            {
                // Keeps the role with the smallest absolute x, nearest to x = 0, with ties keeping
                // the earlier one; dead roles are not filtered here.
                if (!(Mathf.Abs(ret.transform.position.x) > Mathf.Abs(item.transform.position.x)))
                {
                    continue;
                }
            }
            ret = item;
        }
        return ret;
    }

    public Vector3 GetNearPosition(Vector3 position, int type = 1)
    {
        MonoBehaviour harm = GetNearTarget(position, type);
        if (harm != null)
        {
            if (harm is RoleController)
            {
                // Roles and servants report their harmAble transform rather than their root, and
                // arrows use their own position; with no target the team's plat position is
                // returned.
                return ((RoleController)harm).harmAble.transform.position;
            }
            else if (harm is SkillServant)
            {
                return ((SkillServant)harm).harmAble.transform.position;
            }
            return harm.transform.position;
        }
        return plat.position;
    }

    /// 获取最近目标
    public MonoBehaviour GetNearTarget(Vector3 position, int type = 1)
    {
        // Compares squared distances, which keeps the ordering without a square root, and ties
        // keep the first found. type 3 adds each role's arrows, type 2 limits servants to those
        // whose tag contains the literal in the check, and type 4 leaves servants out; servants of
        // type 2 are always skipped.
        float dis = 0;
        MonoBehaviour ret = null;
        foreach (RoleController item in roles.Values)
        {
            if (item != null)
            {
                if (item.death) continue;
                if (item.gameObject == null) continue;
                if (!item.gameObject.activeSelf) continue;
                float curDis = (item.harmAble.transform.position - position).sqrMagnitude;
                if (ret == null || curDis < dis)
                {
                    dis = curDis;
                    ret = item;
                }
                if (type == 3)
                {
                    // 箭矢
                    foreach (SkillArrow arrow in item.arrows)
                    {
                        if (arrow == null || arrow.gameObject == null) continue;
                        curDis = (arrow.transform.position - position).sqrMagnitude;
                        if (ret == null || curDis < dis)
                        {
                            dis = curDis;
                            ret = arrow;
                        }
                    }
                }
            }
        }
        if (type != 4)
        {
            foreach (SkillServant item in servants)
            {
                if (item != null)
                {
                    if (item.gameObject == null) continue;
                    if (item.harmAble == null) continue;
                    if (item.type == 2) continue;
                    float curDis = (item.harmAble.transform.position - position).sqrMagnitude;
                    if (type == 2)
                    {
                        if (item.tag.IndexOf("建筑") < 0) continue;
                    }
                    if (ret == null || curDis < dis)
                    {
                        dis = curDis;
                        ret = item;
                    }
                }
            }
        }
        return ret;
    }

    public List<RoleController> GetAllRole()
    {
        // Returns a new list on each call, null entries included, so callers can change it without
        // touching roles.
        List<RoleController> ret = new List<RoleController>();
        foreach (RoleController item in roles.Values)
        {
            ret.Add(item);
        }
        return ret;
    }

    public RoleController GetNearRole(Vector3 position)
    {
        // Uses true distance with <=, so ties pick the last role scanned; unlike GetNearTarget it
        // does not skip inactive roles.
        float dis = 0;
        RoleController ret = null;
        foreach (RoleController item in roles.Values)
        {
            if (item != null)
            {
                if (item.death) continue;
                Vector3 itemPos = item.transform.position;
                float curDis = Vector3.Distance(position, itemPos);
                if (ret == null || curDis <= dis)
                {
                    dis = curDis;
                    ret = item;
                }
            }
        }
        return ret;
    }
}
