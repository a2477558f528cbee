/*
 * Creates, pools and replicates skill servants for a fight. Load fills dict with one inactive
 * template per configured servant, and the pool clones those templates, activating instances
 * through Pool_Init and parking them under FightPool through Pool_Retrieve once they report their
 * own destruction. Each Get* method that takes an optional myId follows one pattern. A local call
 * (myId null) proceeds only for a role this client controls, generates an id, queues a Hashtable
 * describing the creation into the FrameSync slot of that role, and starts the servant.
 * ServantCreateReceive decodes such Hashtables and calls the same method with the carried id, and
 * ServantDie and ServantDiff queue deaths and hp changes the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SkillServantManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the manager reached through it is the most recently awakened one.
    /// </summary>
    public static SkillServantManager current;
    
    /// <summary>
    /// Built in Awake rather than by the serializer, so it is null until Awake has run.
    /// </summary>
    [NonSerialized]
    public CzfPool<SkillServant> pool;
    
    /// <summary>
    /// Byte keys of the creation Hashtables written by the Get* methods and read back in
    /// ServantCreateReceive; both sides must use the same key for a field. K_ID carries the prefab
    /// id string, except for runes, where it carries an int.
    /// </summary>
    const byte K_ID = 99;
    const byte K_POS_IDS = 2;
    const byte K_POS_X = 3;
    const byte K_POS_Y = 4;
    const byte K_ROLE_ID = 5;
    const byte K_SERVANT_ID = 6;
    const byte K_ADD_TO_TARGET_TYPE = 7;
    const byte K_TARGET_ID = 8;
    const byte K_HARM = 9;
    const byte K_CREATE_TYPE = 10;
    const byte K_CHARGE = 11;
    const byte K_TYPE = 12;
    const byte K_CAN_STAGE = 13;
    const byte K_RANGE = 14;
    const byte K_SKILLID = 15;
    const byte K_EFFECT = 16;
    const byte K_SOUND = 17;

    /// <summary>
    /// Template per servant id, filled by LoadTask; every Get* method except GetRune and
    /// GetBoomServant logs and returns null for an id missing here, and Pool_Create throws on one.
    /// </summary>
    public Dictionary<string, SkillServant> dict = new Dictionary<string, SkillServant>();

    void Awake()
    {
        current = this;
        // The three callbacks build a new instance, prepare an instance being handed out, and park
        // an instance being taken back.
        pool = new CzfPool<SkillServant>(Pool_Create, Pool_Init, Pool_Retrieve);
    }
    
    /// <summary>
    /// Clones the loaded template for id and names the clone id, which Pool_MyDestroy later uses as
    /// the pool key; the OnMyDestroy subscription is made once per instance, here at creation, not
    /// on each reuse.
    /// </summary>
    SkillServant Pool_Create(string id)
    {
        if (dict.TryGetValue(id, out var mono))
        {
            var newMono = Instantiate(dict[id]);
            newMono.name = id;
            newMono.OnMyDestroy += Pool_MyDestroy;
            return newMono;
        }
        else
        {
            // An unknown id is a hard error here, while the Get* methods check dict and return
            // null before reaching the pool.
            throw new Exception("不存在的id:" + id);
        }
    }
    
    /// <summary>
    /// Returns a destroyed servant to the pool under its object name, so renaming an instance would
    /// file it under another id.
    /// </summary>
    void Pool_MyDestroy(SkillCreated sc, RoleController fromRole)
    {
        var servant = (SkillServant)sc;
        pool.MyDestory(servant, servant.name);
    }

    void Pool_Init(string id, SkillServant servant)
    {
        servant.gameObject.SetActive(true);
    }
    
    void Pool_Retrieve(string id, SkillServant servant)
    {
        // Deactivating and reparenting under FightPool keeps parked instances out of teams, map
        // slots and rune anchors.
        servant.gameObject.SetActive(false);
        servant.transform.SetParent(FightPool.current.transform);
    }
    
    /// <summary>
    /// Starts LoadTask on this component and returns the handle at once; callers poll its progress
    /// and isDone.
    /// </summary>
    public MyLoadAsync Load(MyAssetInfoGroup myGroup)
    {
        var myAsync = new MyLoadAsync();
        StartCoroutine(LoadTask(myAsync, myGroup));
        return myAsync;
    }
    
    IEnumerator LoadTask(MyLoadAsync myAsync, MyAssetInfoGroup myGroup)
    {
        // A fresh dictionary replaces the old templates, and the old template objects under this
        // transform are removed on the next line.
        dict = new Dictionary<string, SkillServant>();

        TrasformTool.ClearChildren(transform);
        
        var maxCount = myGroup.servants.Count;
        var nowCount = 0f;
        //召唤物
        foreach (var servantId in myGroup.servants)
        {
            // Ids without config are logged and skipped but still count toward progress, so
            // progress still reaches 1.
            if (GamePara.skillServant.TryGetValue(servantId, out var config))
            {
                var id = HashtableTool.GetVal(config, "id", (string)null);
                // The model is built from the config fields boxid and scalingfactory, and the
                // SkillServant component on it becomes the template.
                var go = ModelManager.current.GetModel(HashtableTool.GetVal(config, "boxid", (string)null), HashtableTool.GetVal(config, "scalingfactory", 0f));
                go.name = id;
                go.transform.SetParent(transform);
                var npc = go.GetComponent<SkillServant>();
                // Keyed by the config's own id field, not by servantId from the group.
                dict[id] = npc;
                // Templates stay inactive; only pooled clones take part in the fight.
                go.SetActive(false);
            }
            else
            {
                Debug.LogError(("找不到召唤物:" + servantId));
            }

            nowCount++;
            // Example: with 4 servants, progress goes 0.25, 0.5, 0.75, 1.0, one step per frame
            // because of the yield below. With 0 servants the loop is skipped and the lines after
            // it still mark the load done.
            myAsync.progress = nowCount / maxCount;
            yield return null;
        }

        myAsync.progress = 1f;
        myAsync.isDone = true;
    }

    /// <summary>
    /// Empties the pool first, then the templates and the template objects under this transform.
    /// </summary>
    public void Clear()
    {
        pool.Clear();
        dict.Clear();
        TrasformTool.ClearChildren(transform);
    }
    
    /// <summary>
    /// Looks up a live servant by its sync id in both teams and then in both sides' stage slots,
    /// returning the first match or null; ServantCreateReceive uses it to resolve a servant target.
    /// </summary>
    public SkillServant FindSrvantByMyId(string myId)
    {
        foreach (var servant in FightController.current.teamL.servants)
        {
            if (servant.myId == myId)
            {
                return servant;
            }
        }

        foreach (var servant in FightController.current.teamR.servants)
        {
            if (servant.myId == myId)
            {
                return servant;
            }
        }

        foreach (var up in FightMap.current.leftUps)
        {
            if (up != null && up.servant != null && up.servant.myId == myId)
            {
                return up.servant;
            }
        }

        foreach (var up in FightMap.current.rightUps)
        {
            if (up != null && up.servant != null && up.servant.myId == myId)
            {
                return up.servant;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Narrower lookup, limited to role's team and to the stage slots on role's side.
    /// </summary>
    public SkillServant FindSrvantByMyId(string myId, RoleController role)
    {
        foreach (var servant in role.team.servants)
        {
            if (servant.myId == myId)
            {
                return servant;
            }
        }

        List<Stage> ups = null;
        if (role.left)
        {
            ups = FightMap.current.leftUps;
        }
        else
        {
            ups = FightMap.current.rightUps;
        }
        
        if(ups != null)
        {
            foreach (var up in ups)
            {
                if (up != null && up.servant != null && up.servant.myId == myId)
                {
                    return up.servant;
                }
            }
        }
        
        

        return null;
    }
    

    
    /// <summary>
    /// Places a rune servant at the role's rune anchor. id goes on the Rune component and skillId
    /// on the servant; id is sent as K_ID and parsed back with int.Parse on receipt.
    /// </summary>
    public SkillServant GetRune(int id, RoleController role, int skillId, string myId = null)
    {
        // A call without myId is local and is ignored for roles this client does not control;
        // calls that pass myId, such as those from ServantCreateReceive, skip this check.
        if (myId == null && !FightController.current.CheckMyControl(role)) return null;

        var servant = pool.Get("YP_Rune");
        
        var rune = servant.GetComponent<Rune>();
        rune.skillId = id;
        
        servant.LoadConfig(GamePara.skillServant["YP_Rune"], 0, role, skillId);
        servant.skillId = skillId;
        servant.perfabId = "YP_Rune";

        role.team.servants.Add(servant);
        
        // With worldPositionStays false, the servant keeps its local position and rotation
        // relative to the anchor.
        servant.transform.SetParent(role.roleMage.runesPos, false);
        
        
        // A replayed creation reuses the sender's id, so both sides can later refer to the same
        // servant by it.
        if (myId != null)
        {
            servant.MyStart(role, myId);
        }
        else
        {
            // A local creation gets a fresh id, which is queued in the record before MyStart, so
            // the record and the local instance share it.
            myId = SkillServant.GetId(role, servant);
            
            if (FightController.current.CheckMyControl(role))
            {
                
                var ht = new Hashtable();
                ht[K_CREATE_TYPE] = SkillServant.CreateType_Rune;
                ht[K_ID] = id;
                ht[K_SKILLID] = skillId;
                ht[K_SERVANT_ID] = myId;
                ht[K_ROLE_ID] = role.id;

                ServantCreate(ht, role);
            }
            
            servant.MyStart(role, myId);
        }
        
        return servant;
    }
    
    
    /// <summary>
    /// Creates a servant bound to a map position; the position travels as its index, and the
    /// receiver resolves it with FightMap.GetPosByIndex.
    /// </summary>
    public SkillServant GetServantBySPos(string id , ServantPos sPos, RoleController role, float charge, int skillId, string myId = null)
    {
        if (myId == null && !FightController.current.CheckMyControl(role)) return null;
        
        if (dict.ContainsKey(id) == false)
        {
            Debug.LogError("不存在的id:" + id);
            return null;
        }
        
        var servant = pool.Get(id);
        servant.LoadConfig(GamePara.skillServant[id], 0, role, skillId);
        servant.skillId = skillId;
        servant.transform.SetParent(FightController.current.transform);
        servant.perfabId = id;
        role.team.servants.Add(servant);
        // The servant is already in the team list when AddToPos and MyStart run.
        servant.AddToPos(sPos);
        
        if (myId != null)
        {
            servant.MyStart(role, myId);
        }
        else
        {
            myId = SkillServant.GetId(role, servant);
            
            if (FightController.current.CheckMyControl(role))
            {
                
                var ht = new Hashtable();
                ht[K_CREATE_TYPE] = SkillServant.CreateType_SPos;
                ht[K_ID] = id;
                ht[K_SKILLID] = skillId;
                ht[K_SERVANT_ID] = myId;
                ht[K_ROLE_ID] = role.id;
                ht[K_POS_IDS] = sPos.index;
                ht[K_CHARGE] = charge;

                ServantCreate(ht, role);
            }
            
            servant.MyStart(role, myId);
        }
        
        
        return servant;
    }
    
    /// <summary>
    /// Creates a servant and attaches it to target, which may be a role, a SkillArrow, another
    /// servant, or a Stage when canStage is true.
    /// </summary>
    public SkillServant ServantAddToTarget(string id, RoleController role, MonoBehaviour target, float charge, int skillId, bool canStage = false, string myId = null)
    {
        // For a local call on an uncontrolled role, creation still goes ahead when the target
        // carries a SkillArrow component.
        if (myId == null && !FightController.current.CheckMyControl(role) && target != null && target.GetComponent<SkillArrow>() == null) return null;
        
        if (target == null)
            return null;
        
        // Stage targets are refused unless canStage is set; the flag is sent along so the receiver
        // applies the same rule.
        if (canStage == false && target.GetComponent<Stage>() != null)
            return null;
        
        if (dict.ContainsKey(id) == false)
        {
            Debug.LogError("不存在的id:" + id);
            return null;
        }
        
        var servant = pool.Get(id);
        servant.LoadConfig(GamePara.skillServant[id], 0, role, skillId);
        servant.skillId = skillId;
        servant.perfabId = id;
        
        if (myId != null)
        {
            servant.MyStart(role, myId);
        }
        else
        {
            myId = SkillServant.GetId(role, servant);
            
            // No creation record is queued when the target is a SkillArrow.
            if (FightController.current.CheckMyControl(role) && !(target is SkillArrow))
            {
                var ht = new Hashtable();
                ht[K_CREATE_TYPE] = SkillServant.CreateType_AddToTarget;
                ht[K_ID] = id;
                ht[K_SKILLID] = skillId;
                ht[K_SERVANT_ID] = myId;
                ht[K_ROLE_ID] = role.id;
                ht[K_CHARGE] = charge;
                ht[K_CAN_STAGE] = canStage;
                // A role target is sent as type 1 with its int id; any other target is sent as
                // type 2 with its servant sync id, which the receiver resolves with
                // FindSrvantByMyId.
                if (target is RoleController)
                {
                    ht[K_ADD_TO_TARGET_TYPE] = 1;
                    ht[K_TARGET_ID] = ((RoleController)target).id;
                }
                else
                {
                    ht[K_ADD_TO_TARGET_TYPE] = 2;
                    ht[K_TARGET_ID] = ((SkillServant)target).myId;
                }
                

                ServantCreate(ht, role);
            }
            
            servant.MyStart(role, myId);
        }

        // Attaching happens after MyStart, for local and replayed creations alike.
        servant.AddToTarget(target);
        
        // A servant already marked destroyed at this point, after AddToTarget, is not added to the
        // team list.
        if (role != null && servant.isDestory == false)
        {
            role.team.servants.Add(servant);
        }
        
        return servant;
    }
    
    

    /// <summary>
    /// Creates a servant owned by a team instead of a role: it proceeds only when myId is supplied,
    /// queues no creation record, and passes a null role to LoadConfig and MyStart.
    /// </summary>
    public SkillServant GetServantTeam(string id, Vector2 pos, Team team, float charge, int skillId, string myId = null)
    {
        if (myId == null) return null;
        
        if (dict.ContainsKey(id) == false)
        {
            Debug.LogError("不存在的id:" + id + " \n" + HashtableTool.ToJson(dict));
            return null;
        }
        
        var servant = pool.Get(id);
        servant.LoadConfig(GamePara.skillServant[id], 0, null, skillId);
        servant.skillId = skillId;
        servant.team = team;
        servant.transform.SetParent(FightController.current.transform);
        servant.perfabId = id;
        servant.transform.position = pos;
        servant.transform.localScale = Vector3.one;

        // Without a team, the servant is tracked in the fight controller's own list.
        if (team != null)
        {
            team.servants.Add(servant);
        }
        else
        {
            FightController.current.servants.Add(servant);
        }
            
        
            if (myId != null)
        {
            servant.MyStart(null, myId);
        }
        else
        {
            servant.MyStart(null);
        }

        
        return servant;
    }
    
    
    
    
    /// <summary>
    /// Like GetServant, but parents the servant under the role's team plat; pos is applied as a
    /// world position after parenting, and the rotation is copied from the role.
    /// </summary>
    public SkillServant GetServantInTeam(string id, Vector2 pos, RoleController role, float charge, int skillId, string myId = null)
    {
        if (myId == null && !FightController.current.CheckMyControl(role)) return null;
        
        if (dict.ContainsKey(id) == false)
        {
            Debug.LogError("不存在的id:" + id);
            return null;
        }
        
        var servant = pool.Get(id);
        servant.LoadConfig(GamePara.skillServant[id], 0, role, skillId);
        servant.skillId = skillId;
        servant.transform.SetParent(role.team.plat);
        servant.perfabId = id;
        servant.transform.position = pos;
        servant.transform.rotation = role.transform.rotation;



        if (role != null)
        {
            role.team.servants.Add(servant);
        }


        if (myId != null)
        {
            servant.MyStart(role, myId);
        }
        else
        {
            myId = SkillServant.GetId(role, servant);
            
            if (FightController.current.CheckMyControl(role))
            {
                var ht = new Hashtable();
                ht[K_CREATE_TYPE] = SkillServant.CreateType_InTeam;
                ht[K_ID] = id;
                ht[K_SKILLID] = skillId;
                ht[K_SERVANT_ID] = myId;
                ht[K_CHARGE] = charge;
                ht[K_ROLE_ID] = role.id;
                ht[K_POS_X] = pos.x;
                ht[K_POS_Y] = pos.y;
            
                ServantCreate(ht, role);
            }
            
            servant.MyStart(role, myId);
        }

        
        return servant;
    }
    

    /// <summary>
    /// Creates a servant at world position pos under the fight controller, facing the same way as
    /// the role; the position is sent as x and y.
    /// </summary>
    public SkillServant GetServant(string id, Vector2 pos, RoleController role, float charge, int skillId, string myId = null)
    {
        if (myId == null && !FightController.current.CheckMyControl(role)) return null;
        
        if (dict.ContainsKey(id) == false)
        {
            Debug.LogError("不存在的id:" + id);
            return null;
        }
        
        var servant = pool.Get(id);
        servant.LoadConfig(GamePara.skillServant[id], 0, role, skillId);
        servant.skillId = skillId;
        servant.transform.SetParent(FightController.current.transform);
        servant.perfabId = id;
        servant.transform.position = pos;
        servant.transform.rotation = role.transform.rotation;
        
        
        if (role != null)
        {
            role.team.servants.Add(servant);
        }
        
        if (myId != null)
        {
            servant.MyStart(role, myId);
        }
        else
        {
            myId = SkillServant.GetId(role, servant);
            
            if (FightController.current.CheckMyControl(role))
            {
                var ht = new Hashtable();
                ht[K_CREATE_TYPE] = SkillServant.CreateType_Nor;
                ht[K_ID] = id;
                ht[K_SKILLID] = skillId;
                ht[K_SERVANT_ID] = myId;
                ht[K_CHARGE] = charge;
                ht[K_ROLE_ID] = role.id;
                ht[K_POS_X] = pos.x;
                ht[K_POS_Y] = pos.y;

                ServantCreate(ht, role);
            }
            
            servant.MyStart(role, myId);
        }

        
        return servant;
    }
    
    /// <summary>
    /// Spawns an explosion servant, optionally with an effect and a sound, scaled by range and
    /// carrying harm in its info table.
    /// </summary>
    public SkillServant GetBoomServant(Vector3 pos, float harm, RoleController role, float charge, int skillId, int type = 0, float range = 1f, string effect = null, string sound = null, string myId = null)
    {
        if (myId == null && !FightController.current.CheckMyControl(role))  return null;
        
        // type 1 and type 3 pick their own prefab ids; any other value, including the default 0,
        // keeps the first id.
        string id = "YP_9999";
        if (type == 1)
        {
            id = "YP_9998";
        }
        else if(type == 3)
        {
            id = "YP_9997";
        }

        
        // Effect and sound play before the servant is created and are included in the record, so a
        // client replaying the call plays them too.
        if (!StringTool.IsNullOrEmpty(effect))
        {
            var fe = EffectManager.current.CreateEffect(effect, pos, Quaternion.identity, FightController.current.transform);
            if (fe != null)
            {
                // Example: range 2 doubles both the effect's scale and, further down, the
                // servant's scale.
                fe.transform.localScale = Vector3.one * range;
            }
        }

        if (!StringTool.IsNullOrEmpty(sound))
        {
            ZSoundTool.instance.PlaySound(sound, ZSoundTool.SoundType.fight);
        }

        
        
        var servant = pool.Get(id);
        servant.LoadConfig(GamePara.skillServant[id], 0, role, skillId);
        servant.skillId = skillId;
        servant.transform.SetParent(FightController.current.transform);
        servant.perfabId = id;
        servant.transform.position = pos;
        role.team.servants.Add(servant);
        // Written after LoadConfig, so no harm value loaded there can replace it.
        servant.info["harm"] = harm;
        servant.transform.localScale = Vector3.one * range;
        
        
        if (myId != null)
        {
            servant.MyStart(role, myId);
        }
        else
        {
            myId = SkillServant.GetId(role, servant);
            
            if (FightController.current.CheckMyControl(role))
            {
                var ht = new Hashtable();
                ht[K_CREATE_TYPE] = SkillServant.CreateType_Boom;
                ht[K_ID] = id;
                ht[K_SKILLID] = skillId;
                ht[K_SERVANT_ID] = myId;
                ht[K_CHARGE] = charge;
                ht[K_TYPE] = type;
                ht[K_RANGE] = range;
                ht[K_EFFECT] = effect;
                ht[K_SOUND] = sound;
                ht[K_ROLE_ID] = role.id;
                // Only x and y are sent; the receiver rebuilds pos as a Vector2, so z arrives as
                // 0.
                ht[K_POS_X] = pos.x;
                ht[K_POS_Y] = pos.y;
                ht[K_HARM] = harm;

                ServantCreate(ht, role);
            }
            
            servant.MyStart(role, myId);
        }
        



        
        return servant;
    }


    /// <summary>
    /// Appends to the list already stored in FrameSync for this command and role.aiIndex, so
    /// several creations in one frame all go out together; a missing list starts a new one.
    /// </summary>
    public void ServantCreate(Hashtable ht, RoleController role)
    {
        var list = FrameSync.current.GetSyncFrameData<List<Hashtable>>(Cmd.servantCreate, role.aiIndex);
        if (list == null)
        {
            list = new List<Hashtable>();
        }
        list.Add(ht);
        FrameSync.current.SetSyncFrameData(Cmd.servantCreate, list, role.aiIndex);
    }


    /// <summary>
    /// Queues a servant id under the death command in the same way, only for controlled roles;
    /// index 0 is used when role is null.
    /// </summary>
    public void ServantDie(string servantId, RoleController role)
    {
        if (!FightController.current.CheckMyControl(role)) return;
        
        int index = 0;
        if (role != null)
        {
            index = role.aiIndex;
        }
        var ids = FrameSync.current.GetSyncFrameData<List<String>>(Cmd.servantDie, index);
        if (ids == null)
        {
            ids = new List<string>();
        }

        ids.Add(servantId);
        FrameSync.current.SetSyncFrameData(Cmd.servantDie, ids, index);
    }
    
    /// <summary>
    /// Queues an id and an hp value in two lists kept under separate commands; both are appended
    /// together, so the nth id pairs with the nth hp.
    /// </summary>
    public void ServantDiff(string servantId, float hp, RoleController role)
    {
        if (!FightController.current.CheckMyControl(role)) return;
        
        int index = 0;
        if (role != null)
        {
            index = role.aiIndex;
        }
        
        var ids = FrameSync.current.GetSyncFrameData<List<string>>(Cmd.servantDiff, index);
        if (ids == null)
        {
            ids = new List<string>();
        }

        ids.Add(servantId);
        FrameSync.current.SetSyncFrameData(Cmd.servantDiff, ids, index);
        
        var hps = FrameSync.current.GetSyncFrameData<List<float>>(Cmd.servantDiffFloat, index);
        if (hps == null)
        {
            hps = new List<float>();
        }

        hps.Add(hp);
        FrameSync.current.SetSyncFrameData(Cmd.servantDiffFloat, hps, index);
    }

    /// <summary>
    /// Replays each creation record by calling the matching Get* method with the carried servant
    /// id, so the control check in those methods is skipped.
    /// </summary>
    public void ServantCreateReceive(List<Hashtable> list)
    {
        if (list == null || list.Count == 0) return;
        foreach (var ht in list)
        {
            // Fields shared by all types are read first, with defaults of type 0, null strings,
            // charge 0 and role id 0.
            var type = HashtableTool.GetVal(ht, K_CREATE_TYPE, 0);
                
            var id = HashtableTool.GetVal(ht, K_ID, (string)null);
            var servantId = HashtableTool.GetVal(ht, K_SERVANT_ID, (string)null);
            var charge = HashtableTool.GetVal(ht, K_CHARGE, 0f);
            var role = FightController.current.GetRole(HashtableTool.GetVal(ht, K_ROLE_ID, 0));
            var skillId = HashtableTool.GetVal(ht, K_SKILLID, 0);

            switch (type)
            {
                case SkillServant.CreateType_SPos:
                    var idp = HashtableTool.GetVal(ht, K_POS_IDS, 0);
                    var sPos = FightMap.current.GetPosByIndex(idp);
                    GetServantBySPos(id, sPos, role, charge, skillId, servantId);
                    break;
                case SkillServant.CreateType_AddToTarget:
                    MonoBehaviour target;
                    
                    var targetType = HashtableTool.GetVal(ht, K_ADD_TO_TARGET_TYPE, 0);

                    if (targetType == 1)
                    {
                        target = FightController.current.GetRole(HashtableTool.GetVal(ht, K_TARGET_ID, 0));
                    }
                    else
                    {
                        target = FindSrvantByMyId(HashtableTool.GetVal(ht, K_TARGET_ID, (string)null));
                    }
                    
                    // A record whose target cannot be found on this client is skipped.
                    if (target != null)
                    {
                        var canStage = HashtableTool.GetVal(ht, K_CAN_STAGE, false);
        
                        ServantAddToTarget(id, role,target , charge, skillId, canStage, servantId);
                    }
                    
                    break;
                case SkillServant.CreateType_Nor:
                    var position = new Vector2(HashtableTool.GetVal(ht, K_POS_X, 0f), HashtableTool.GetVal(ht, K_POS_Y, 0f));
                    GetServant(id, position, role, charge, skillId, servantId);
                    break;
                case SkillServant.CreateType_Boom:
                    position = new Vector2(HashtableTool.GetVal(ht, K_POS_X, 0f), HashtableTool.GetVal(ht, K_POS_Y, 0f));
                    var harm = HashtableTool.GetVal(ht, K_HARM, 0f);
                    var t = HashtableTool.GetVal(ht, K_TYPE, 0);
                    var range = HashtableTool.GetVal(ht, K_RANGE, 0f);
                    var effect = HashtableTool.GetVal(ht, K_EFFECT, (string)null);
                    var sound = HashtableTool.GetVal(ht, K_SOUND, (string)null);
                    GetBoomServant(position, harm, role, charge, skillId, t, range, effect, sound, servantId);
                    break;
                case SkillServant.CreateType_Rune:
                    // Rune records carry the int id in K_ID, which is parsed back from the string
                    // read above.
                    GetRune(int.Parse(id), role, skillId, servantId);
                    break;
                case SkillServant.CreateType_InTeam:
                    position = new Vector2(HashtableTool.GetVal(ht, K_POS_X, 0f), HashtableTool.GetVal(ht, K_POS_Y, 0f));
                    GetServantInTeam(id, position, role, charge, skillId, servantId);
                    break;
                
                default:
                    // An unknown type logs and returns, so records after it in the list are not
                    // replayed.
                    Debug.LogError("没有这个类型");
                    return;
            }
            
            
        }
    }
}
