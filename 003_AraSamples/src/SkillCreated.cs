/*
 * Gives skill-spawned objects such as arrows a reusable lifecycle. LoadConfig builds the levelled
 * config and creates affixes, and MyStart wires the collider and starts them. Trigger hits are
 * filtered and forwarded through OnTrigger, and MyDestroy tears the object down after one fixed
 * tick. Objects are restarted rather than recreated, so useCount and SkillCreatedRecord keep a hit
 * from one use from blocking hits in the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Identifies a SkillCreated during one specific use. Equality needs the same instance and the same
/// useCount, so once the object restarts and useCount rises, older records no longer match.
/// </summary>
public class SkillCreatedRecord
{
    public SkillCreated sc;

    public int count;

    public SkillCreatedRecord(SkillCreated sc)
    {
        this.sc = sc;
        this.count = sc.useCount;
    }

    public override bool Equals(object obj)
    {
        if(obj is SkillCreated)
        {
            var o = (SkillCreated)obj;
            return o == sc && o.useCount == count;
        }
        else if(obj is SkillCreatedRecord)
        {
            var o = (SkillCreatedRecord)obj;
            return o.sc == sc && o.count == count;
        }
        return false;
    }

    /// <summary>
    /// Hashing only sc stays consistent with Equals, because equal records always share sc.
    /// </summary>
    public override int GetHashCode()
    {
        return sc.GetHashCode();
    }
}

public class SkillCreated : CzfMonoBehaviour
{
    public CzfEvent<SkillCreated> OnMyStart;

    public CzfEvent<MyCollider2D> OnTrigger;

    public CzfEvent<SkillCreated,RoleController> OnMyDestroy;

    public Transform effectParent;

    public Transform buffParent;

    public Transform attackPos;
    
    [NonSerialized]
    public RoleStatus status;

    [NonSerialized]
    public Transform affixs;

    [NonSerialized]
    public Hashtable info;

    //发射源
    [NonSerialized]
    public RoleController owner;

    //队伍（如果没有发射源就用队伍，如果有发射源以发射源为准）
    [NonSerialized]
    public Team team;

    //是否启动
    [NonSerialized]
    public bool started = false;

    //蓄力值
    [NonSerialized]
    public float charge;

    //使用的技能id
    [NonSerialized]
    public int skillId;


    [NonSerialized]
    public MyCollider2D myCollider;

    //是否正在销毁
    [NonSerialized]
    public bool isDestory = false;

    //重复使用的次数
    [NonSerialized]
    public int useCount = 0;
    //碰撞过的人
    [NonSerialized]
    public HashSet<RoleController> roles = new HashSet<RoleController>();

    //碰撞过的物体
    [NonSerialized]
    public HashSet<SkillCreatedRecord> objects = new HashSet<SkillCreatedRecord>();

    //标签
    [NonSerialized]
    public string myTag = string.Empty;

    [NonSerialized]
    public List<SkillAffix> allAffix = new List<SkillAffix>();

    public virtual void MyStop()
    {
        started = false;
        foreach (var item in allAffix)
        {
            item.MyStop();
        }
    }

    public virtual void MyStart(RoleController role)
    {
        // When role is null, owner becomes null but team keeps its previous value.
        owner = role;
        if (role != null)
        {
            team = role.team;
        }
        if (effectParent == null)
        {
            effectParent = transform;
        }
        if (attackPos == null)
        {
            attackPos = transform;
        }

        if (status == null)
        {
            status = this.gameObject.AddComponent<RoleStatus>();
        }
        if (buffParent == null)
        {
            buffParent = transform;
        }
        // A second start is only logged; the setup below still runs and useCount still increases.
        if (started)
        {
            Debug.LogError("重复启动箭矢" + TrasformTool.GetPath(transform));
        }
        //先清空
        objects.Clear();
        // Clearing the hit sets lets a reused object hit the same targets again.
        roles.Clear();
        var czfPrefab = this.GetCom<CzfPrefab>();
        if (czfPrefab != null && !czfPrefab.loaded)
        {
            czfPrefab.Load();
        }
        gameObject.SetActive(true);
        foreach (var item in allAffix)
        {
            item.MyStart();
        }
        if (role != null && role.OnSCStart != null)
        {
            role.OnSCStart(this);
        }
        if (OnMyStart != null)
        {
            OnMyStart(this);
        }
        myCollider = GetComponent<MyCollider2D>();
        if (myCollider != null)
        {
            // Removing the handler before adding it keeps a single subscription across repeated
            // starts.
            myCollider.OnMyTrigger -= OnMyTriggerEnter2D;
            myCollider.OnMyTrigger += OnMyTriggerEnter2D;
            var team = GetTeam();
            if (team != null)
            {
                int ignoreMy = HashtableTool.GetVal<int>(info, "ignoremy");
                int ignoreOther = HashtableTool.GetVal<int>(info, "ignoreother");
                // ignoremy applies to the object's own side and ignoreother to the opposite side.
                // For a right-team object with ignoremy 1 and ignoreother 0, ignoreRightFloor is
                // true and ignoreLeftFloor is false.
                if (team.left)
                {
                    myCollider.ignoreLeftFloor = ignoreMy == 1 ? true : false;
                    myCollider.ignoreRightFloor = ignoreOther == 1 ? true : false;
                }
                else
                {
                    myCollider.ignoreLeftFloor = ignoreOther == 1 ? true : false;
                    myCollider.ignoreRightFloor = ignoreMy == 1 ? true : false;
                }
            }
            else
            {
                myCollider.ignoreLeftFloor = false;
                myCollider.ignoreRightFloor = false;
            }
            myCollider.used = true;
        }
        started = true;
        useCount++;
        isDestory = false;
    }

    /// <summary>
    /// Tests whether the collider bounds overlap through VectorTool.Intersects2D. A null target, or
    /// a target SkillCreated without a collider, gives false, and unknown types are logged and also
    /// give false.
    /// </summary>
    public bool CheckInRange(MonoBehaviour target)
    {
        if (myCollider.coll == null || target == null)
        {
            return false;
        }
        if(target is RoleController)
        {
            var r = (RoleController)target;
            return VectorTool.Intersects2D(this.myCollider.coll.bounds, r.myCollider.coll.bounds, 1);
        }
        else if(target is SkillCreated)
        {
            var s = (SkillCreated)target;
            if(s.myCollider.coll==null)
            {
                return false;
            }
            return VectorTool.Intersects2D(this.myCollider.coll.bounds, s.myCollider.coll.bounds, 1);
        }
        Debug.LogError("未知类型" + target);
        return false;
    }

    public void RemoveCheck(MonoBehaviour target)
    {
        if (target is RoleController)
        {
            roles.Remove((RoleController)target);
        }
        else if (target is SkillCreated)
        {
            // A fresh record built from the target's current useCount only removes an entry made
            // during that target's present use.
            objects.Remove(new SkillCreatedRecord((SkillCreated)target));
        }
        else
        {
            Debug.Log("未知类型:" + TrasformTool.GetPath(target.transform));
        }
    }

    public virtual void MyDestroy(RoleController fromRole, bool checkDestory = true)
    {
        // Passing checkDestory false runs the teardown again even when one is already under way.
        if (checkDestory && isDestory)
        {
            return;
        }
        isDestory = true;
        // Objects carrying a Stage are destroyed outright and skip the deferred teardown.
        if(GetComponent<Stage>()!=null)
        {
            Destroy(gameObject);
            return;
        }
        // GetComponentsInChildren also returns this object, which is skipped because isDestory is
        // already set. It finds only components on active GameObjects.
        var scs = GetComponentsInChildren<SkillCreated>();
        foreach (var item in scs)
        {
            if(!item.isDestory)
            {
                item.MyDestroy(fromRole,true);
            }
        }
        // The rest runs through FightController's task runner after one fixed tick, so started
        // stays true until then. isDestory stays true until the next MyStart.
        FightController.current.StartCzfTask(MyDestoryTask(fromRole));
    }

    System.Collections.IEnumerator MyDestoryTask(RoleController fromRole)
    {
        yield return CzfFixedUpdateManager.wait;
        started = false;
        if (OnMyDestroy != null)
            OnMyDestroy(this, fromRole);
        foreach (var item in allAffix)
        {
            item.MyDestroy();
        }
        // Clearing the list means the next LoadConfig builds a fresh set of affixes.
        allAffix.Clear();

        var mc = GetComponent<MyCollider2D>();
        if (mc != null)
        {
            mc.OnMyTrigger -= OnMyTriggerEnter2D;
        }
        if(myCollider!=null)
        {
            myCollider.used = false;
        }
    }

    /// <summary>
    /// Affixes are only created and appended here; MyStart starts them.
    /// </summary>
    public virtual void LoadConfig(Hashtable ht, float charge, RoleController role,int skillId)
    {
        this.charge = charge;
        this.skillId = skillId;
        this.info = Skill.GetChargeInfo(ht,charge);
        this.info = Skill.GetLvUpInfo(this.info, role, skillId);
        myTag = HashtableTool.GetVal<string>(info, "tag");
        if (affixs==null)
        {
            affixs = new GameObject("affixs").transform;
            affixs.SetParent(transform);
        }
        string[] affixIDs = HashtableTool.GetVal<string>(info, "affixid").Split('|');
        if(affixIDs!=null && affixIDs.Length>0)
        {
            foreach(string affixID in affixIDs)
            {
                if(affixID!=string.Empty)
                {
                    var affi = SkillAffixManager.current.GetAffix(affixID,charge,role, skillId, affixs);
                    allAffix.Add(affi);
                }
            }
        }
    }

    public virtual void OnMyTriggerEnter2D(MyCollider2D collider)
    {
        if (isDestory)
        {
            return;
        }
        //如果没启动不能造成伤害
        if (!started)
        {
            return;
        }
        if (collider.owner is RoleController)
        {
            var role = (RoleController)collider.owner;
            // Each role is hit at most once per start.
            if (!roles.Contains(role))
            {
                //如果是箭矢
                if (this is SkillArrow)
                {
                    roles.Add(role);
                    MyTriggerBase(collider);
                }
                else
                {
                    roles.Add(role);
                    MyTriggerBase(role.myCollider);
                }
            }
        }//如果是实体物体碰撞
        else if (collider.owner is SkillCreated)
        {
            var s = (SkillCreated)collider.owner;
            var record = new SkillCreatedRecord(s);
            // Another SkillCreated is hit once per use of that object, so it can be hit again
            // after it restarts.
            if (!objects.Contains(record))
            {
                MyTriggerBase(collider);
                objects.Add(record);
            }
        }
        else if (collider.owner is EnergyBall)
        {
            // Energy balls are not tracked, so every trigger call from one is forwarded.
            MyTriggerBase(collider);
        }
        else
        {
            Debug.LogError("不知道碰到了什么:" + TrasformTool.GetPath(collider.transform));
        }
    }

    private void MyTriggerBase(MyCollider2D collider)
    {
        if (OnTrigger != null)
            OnTrigger(collider);
    }

    //获取发射源队伍或者发射队伍
    public Team GetTeam()
    {
        // A team set directly takes precedence over the owner's team.
        if(team!=null)
        {
            return team;
        }
        if(owner!=null)
        {
            return owner.team;
        }
        return null;
    }

}
