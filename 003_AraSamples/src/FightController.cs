/*
 * Runs a two-sided, frame-synced fight. It builds a left and a right team from the static setup
 * table `data`, spawns one role per user id in `idList`, and subscribes to FrameSync. Before each
 * send, every role's state is written into that role's slot of the outgoing sync frame. Each
 * incoming frame is then replayed on every role. SendSyncFrame either sends the frame to the fight
 * server or, for single-player fight types, feeds it straight back with a local frame counter. The
 * static setup fields must be filled before Start, because MyStart reads them. Tutorial hooks can
 * block or redirect moves, attacks, skills and mage creation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Hashtable = System.Collections.Hashtable;

public class FightController :CzfMonoBehaviour
{
    /// <summary>
    /// Byte keys inside one role's table of a sync frame. The sender writes them with
    /// SetSyncFrameData, and FrameSync_current_OnSyncFrameUpdate and ExecMsg read the same keys
    /// back. Key 0 of the whole frame holds the frame number, and 254 is the room key that Stop
    /// checks.
    /// </summary>
    public const byte K_RoleId = 1;
    public const byte K_RoleFormationIndex = 2;
    public const byte K_Test = 3;
    public const byte K_Attack = 5;
    public const byte K_SetTargetX = 6;
    public const byte K_SetTargetY = 7;
    public const byte K_AttackTargetX = 8;
    public const byte K_AttackTargetY = 9;
    public const byte K_Attack_Angle = 10;
    public const byte K_Attack_Power = 11;
    public const byte K_Role_Hp = 12;
    public const byte K_Die = 18;
    public const byte K_Unset_Target = 20;
    public const byte K_SetTarget_SkillId = 21;
    public const byte K_Role_Buff_And_Servant = 22;
    public const byte K_Servant_Die = 28;
    public const byte K_Servant_DiffId = 30;
    public const byte K_Servant_DiffCount = 31;
    public const byte K_Servant_DiffFromRole = 34;
    public const byte K_Servant_Create = 33;
    public const byte K_Role_DiffId = 35;
    public const byte K_Role_DiffCount = 36;
    public const byte K_Role_ReLive = 38;
    public const byte K_AttackArrowX = 39;
    public const byte K_AttackArrowY = 40;
    public const byte K_AttackRoleX = 41;
    public const byte K_AttackRoleY = 42;
    public const byte K_AttackCharge = 44;
    public const byte K_Role_Transform = 43;
    public const byte K_Servant_AI = 45;
    public const byte K_Attack_From_SkillID = 46;
    public const byte K_NET_JUMP_X = 47;
    public const byte K_NET_JUMP_Y = 48;
    public const byte K_NET_JUMP_UPSPEED_X = 49;
    public const byte K_NET_JUMP_UPSPEED_Y = 50;
    public const byte K_Room_ID = 254;

    /// <summary>
    /// Values of SkillServant.type set by the fight: team is a stage of a team's map (2, as SkillServant.MyStart sets for stages)
    /// </summary>
    public static class Type
    {
        public const int team = 2;
    }
    /// <summary>
    /// Compared with GamePara.FIGHT_SINGLE_TYPES to pick local loopback in SendSyncFrame, and with
    /// "2v2" to pick the late-game energy factor in AddEnergyTask.
    /// </summary>
    public static string type = string.Empty;

    /// <summary>
    /// Starting value only: CreateRole replaces it with GamePara.GetBigSkillId of the controlled
    /// role, and UseBigSkill attacks with it.
    /// </summary>
    public static int controlBigSkillId = 11810;
    /// <summary>
    /// User id this client drives. CreateRole matches role ids against it, and MyStart uses its
    /// position in idList to decide whether to flip the camera.
    /// </summary>
    public static int controlRoleId = 0;
    /// <summary>
    /// Setup table read by MyStart ("index", "formations", "userMarges", "users") and by CreateRole
    /// ("npcIds"); StopTask later merges the end result into it.
    /// </summary>
    public static Hashtable data;
    /// <summary>
    /// User ids in spawn order. Even positions join teamL and odd positions join teamR, so the
    /// default {0, 1} gives one role per side.
    /// </summary>
    public static List<int> idList = new List<int>() { 0, 1 };

    /// <summary>
    /// Sent with every server call; Stop ignores any table whose key 254 differs from it.
    /// </summary>
    public static int roomId;
    /// <summary>
    /// Set in Start and cleared at the end of StopTask.
    /// </summary>
    public static FightController current; //当前控制器

    public static event CzfEvent<RoleController> OnRoleCreated;
    public static event CzfEvent<float> OnStartCountdown;
    public static event CzfEvent<RoleController, float> OnEnergyChange;
    public static event CzfEvent<RoleController, float, bool> OnAngryChange;
    public static event CzfEvent<RoleController, List<SkillInfo>> OnSkillChange;
    public static event CzfEvent<Hashtable> OnFightEnd;
    public static CzfEvent<int, string, float, float> OnRoleMargeCd;
    public static CzfEvent<List<int>, float, float> OnCanCreateMage;
    public static CzfEvent<RoleController> OnRoleReLive;
    public static CzfEvent<RoleController, RoleController> OnRoleDie;
    public static event CzfEvent<RoleController, float, float, int> OnActionCd;
    public static event CzfEvent<RoleController, float, float> OnActionCd2;
    public static event CzfEvent<RoleController, float, float> OnHpChange;
    public static CzfEvent<int> OnMyRoleMove; //角色移动
    public static CzfEvent OnMyRoleJump; //角色跳跃
    public static event CzfEvent OnFightStart;

    /// <summary>
    /// Shared generator behind every Rand overload; reseeding it through SetRandomTick gives each
    /// client that receives the same tick the same sequence.
    /// </summary>
    static System.Random random = new System.Random();
    public static void SetRandomTick(long tick)
    {
        // In the default unchecked context the cast keeps only the low 32 bits of the tick.
        random = new System.Random((int)tick);
    }

    public static float Rand(float min, float max)
    {
        // Works in thousandths. Rand(0.5f, 1.25f) calls Rand(500, 1250); a draw of 812 then
        // returns 0.812. The upper bound is exclusive, so results step by 0.001 up to just below
        // max.
        return Rand(Convert.ToInt32(min * 1000), Convert.ToInt32(max * 1000)) / 1000f;
    }

    public static int Rand(int min, int max)
    {
        // Swapped bounds are reordered: Rand(10, 3) calls Next(3, 10) and returns 3 to 9. Equal
        // bounds return that value.
        if(min > max)
        {
            return random.Next(max, min);
        }
        else
        {
            return random.Next(min, max);
        }
    }
    public static int Rand(int max)
    {
        // Returns 0 when max is 0; a negative max makes Random.Next throw
        // ArgumentOutOfRangeException.
        return random.Next(0, max);
    }
    #region //新手引导专用方法及变量
    /// <summary>
    /// Handle of the running NewGuideCheckRolePos task, kept so that RestartMove can stop it before
    /// starting a new one.
    /// </summary>
    CzfCoroutine iNewGuide_checkMovePos;
    /// <summary>
    /// Cleared by StopMove and set by RestartMove; while false, Jump and Move return without
    /// acting.
    /// </summary>
    private bool newGuide_canMove = true;


    /// <summary>
    /// When set, Attack with skillId 0 passes the world target through it. A null result refuses
    /// the attack, and a value replaces the target.
    /// </summary>
    CzfFun<Vector2, Vector2?> OnNewGuideCheckAttack = null;
    /// <summary>
    /// Same as the attack hook, but only for skillId other than 0; it also receives the skill id
    /// and the autoTarget flag.
    /// </summary>
    Func<Vector2, int, bool, Vector2?> OnNewGuideCheckSkill = null;
    /// <summary>
    /// Checked by CreateMage, which returns false without creating anything when this returns
    /// false.
    /// </summary>
    Func<int, Vector2?, bool?, bool> OnNewGuideCheckMage = null;


    /// <summary>
    /// Returns false for ids in newGuiderCheckHideSkillList, which makes Attack refuse those
    /// skills.
    /// </summary>
    Func<int, bool> OnNewGuiderCheckHideSkill = null;
    List<int> newGuiderCheckHideSkillList;
    #endregion
    /// <summary>
    /// Canvas on which ChangeEnergy shows floating energy-gain numbers.
    /// </summary>
    public Canvas beforeCanvas;

    public Camera fightCamera;
    public FightMap fightMap;//战斗地图
    [NonSerialized]
    public bool revertImage = false;
    [NonSerialized]
    public Team teamL;
    [NonSerialized]
    public Team teamR;
    [NonSerialized]
    public RoleController roleController;//当前玩家角色控制
    /// <summary>
    /// Read from data "index" in MyStart. Value 1 makes this client create RoleAI for NPC ids and
    /// send data for AI roles as well (see CheckMyControl).
    /// </summary>
    public int clientIndex = 0;
    /// <summary>
    /// Debug copy of the controlled role, created only when GamePara.DEBUG_FRAME is on. It replays
    /// only received jumps and transforms, which shows where the synced state places the role.
    /// </summary>
    RoleController showController;
    List<int> npcIds;

    [NonSerialized]
    public Vector3 energyPos;
    [NonSerialized]
    public DateTime startTime;
    [NonSerialized]
    public long rec = 0;
    [NonSerialized]
    public long send = 0;
    [NonSerialized]
    public int standaloneFrameCount = 0;
    [NonSerialized]
    public bool startAutoAttack;
    Vector2 autoTargetPos;
    /// <summary>
    /// Makes the entrance animations play only once, the first time startCountdown passes 0.3 s.
    /// </summary>
    bool startEntra;
    [NonSerialized]
    public bool showEntra;
    /// <summary>
    /// Seconds since frame 0, recomputed from every received frame; CanControl refuses input while
    /// it is below 3.
    /// </summary>
    public float startCountdown;
    [NonSerialized]
    public int frameCount = 0;
    /// <summary>
    /// Makes the double-energy sound and effect play only once.
    /// </summary>
    bool showDouble;
    /// <summary>
    /// Starts true, so CanControl refuses input until MyStart clears it; Stop sets it again.
    /// </summary>
    bool fightEnd = true;

    public List<SkillServant> servants = new List<SkillServant>();//在场的召唤物

    public void Stop(Hashtable ht)
    {
        // Key 254 is K_Room_ID; a table carrying another room id leaves this fight running.
        int roomId = HashtableTool.GetVal<int>(ht, (byte)254, 0);
        if (roomId != FightController.roomId)
        {
            return;
        }
        fightEnd = true;
        if (FrameSync.current != null)
        {
            FrameSync.current.MyStop();
        }

        KServer.current.fightServer.client.Close();
        // Unity's overloaded equality treats a destroyed component as null, so no result task
        // starts on a destroyed controller. StopAllCoroutines first ends the other coroutines
        // running on this behaviour.
        if (this != null && gameObject != null)
        {
            StopAllCoroutines();
            if (ht != null)
            {
                StartCoroutine(StopTask(ht));
            }
        }
    }

    /// <summary>
    /// Waits one second after the stop. It then merges the result table with the setup data, stores
    /// that as game-over data, raises OnFightEnd and clears current.
    /// </summary>
    IEnumerator StopTask(Hashtable ht)
    {
        yield return new WaitForSeconds(1f);
        HashtableTool.Merge(data, ht);
        ZUserData.instance.SetGameOverData(data);

        if (OnFightEnd != null)
        {
            OnFightEnd(data);
        }
        // Cleared last, so OnFightEnd handlers can still reach the controller through current.
        FightController.current = null;
    }

    [ContextMenu("ReverCamera")]
    public void ReverCamera()
    {
        Vector3 camerPos = fightCamera.transform.localPosition;
        fightCamera.transform.localPosition = VectorTool.SetZ(camerPos, -camerPos.z);
        fightCamera.transform.Rotate(0f, 180f, 0f);
        revertImage = !revertImage;
    }

    /// <summary>
    /// Uses the role that GetRole of the opposing team returns; roleController must already be set.
    /// </summary>
    public Vector3 GetEnemyPos()
    {
        RoleController role = roleController.team.otherTeam.GetRole();
        return role.harmAble.transform.position;
    }
    public Vector3 GetEnergyPos()
    {
        return energyPos;
    }

    public void ChangeHp(RoleController role, float val, float maxVal)
    {
        if (OnHpChange != null)
        {
            OnHpChange(role, val, maxVal);
        }
    }

    protected virtual void Start()
    {
        // Set before MyStart, so code reached during setup can find the controller through
        // current.
        FightController.current = this;
        MyStart();
    }
    public virtual void MyStart()
    {

        EnergyBallCreater.current.MyStart();

        fightEnd = false;

        ZUITool.instance.uiCamera.clearFlags = CameraClearFlags.Nothing;
        // A controlled user at an odd index plays on teamR and gets a flipped camera. IndexOf
        // returns -1 for an id not in the list, and -1 % 2 is -1 in C#, so that case flips too.
        if (idList.IndexOf(controlRoleId) % 2 != 0)
        {
            ReverCamera();
        }
        Camera.main.Render();
        // Aspect ratio times 100, floored; 2160x1000 gives 216. Both branches scale by height over
        // width. For example, 1920x1080 gives 17.066668 * 1080 / 1920 = 9.6, and 2160x1000 takes
        // the first branch: 20.736 * 1000 / 2160 = 9.6.
        int value = Mathf.FloorToInt(Screen.width * 100.0f / Screen.height);
        if (value == 216)
        {
            fightCamera.orthographicSize = 20.736002f * Screen.height / Screen.width;
        }
        else
        {
            fightCamera.orthographicSize = 17.066668f * Screen.height / Screen.width;
        }
        // Read before any role is created, because CreateRole checks clientIndex for NPC handling.
        clientIndex = HashtableTool.GetVal<int>(data, "index", 0);
        teamL = new Team();
        teamR = new Team();
        // The team setup below reads FightMap.current, so the map is started first.
        fightMap.MyStart();
        teamL.ups = FightMap.current.leftUps;
        teamL.down = FightMap.current.leftDown;
        teamR.ups = FightMap.current.rightUps;
        teamR.down = FightMap.current.rightDown;
        teamL.otherTeam = teamR;
        teamR.otherTeam = teamL;
        teamL.plat = FightMap.current.left;
        teamR.plat = FightMap.current.right;
        teamL.left = true;
        teamR.left = false;
        teamL.rolePos = FightMap.current.leftRolePos;
        teamR.rolePos = FightMap.current.rightRolePos;
        Hashtable formations = HashtableTool.GetVal<Hashtable>(data, "formations");
        Hashtable userMarges = HashtableTool.GetVal<Hashtable>(data, "userMarges");
        Hashtable users = HashtableTool.GetVal<Hashtable>(data, "users");
        // The user at index i joins teamL for even i and teamR for odd i. Its formation, marge
        // list and user info are looked up by user id.
        for (int i = 0; i < idList.Count; i++)
        {
            int userId = idList[i];
            var formation = HashtableTool.GetVal<Hashtable>(formations, userId);
            var userMarge = HashtableTool.GetValList<Hashtable>(userMarges, userId);
            Team team = i % 2 == 0 ? teamL : teamR;
            Hashtable user = HashtableTool.GetVal<Hashtable>(users, userId);
            UserFormation uf = new UserFormation(formation, userMarge, userId, user, team);
            var role = CreateRole(uf);
            //偏移一下位置
            if (i < 2)
            {
                role.transform.position += Vector3.right * ((i % 2 == 0) ? 1 : -1);
            }
            else
            {
                role.transform.position += Vector3.right * ((i % 2 == 0) ? 1 : -1) * -1;
            }
        }
        // Needs roleController, so controlRoleId must be one of the spawned ids. The copy's
        // colliders are disabled and its movement values are copied from the real role's info. The
        // real role's renderers are hidden, so only the copy shows on screen.
        if (GamePara.DEBUG_FRAME)
        {
            //复制一个角色用来显示执行点
            showController = Instantiate<RoleController>(RoleManager.current.GetRole(roleController.roleId));
            showController.name = "showController";
            showController.roleTrans = showController.gameObject.AddComponent<RoleTransform>();
            showController.status = showController.gameObject.AddComponent<RoleStatus>();
            var cos = showController.GetComponents<Collider2D>();
            foreach(var item in cos)
            {
                item.enabled = false;
            }
            // The copy is not added to allRoles, so PerSend never writes it. It moves only through
            // the explicit showController calls in the frame handler.
            showController.roleTrans.netCodeType = 2;
            showController.roleBase = showController.GetComponent<RoleBase>();
            showController.roleBase.MyStart(showController);
            showController.team = roleController.team;
            showController.moveSpeed = HashtableTool.GetVal<float>(roleController.info, "movespeed");
            showController.jumpCD = HashtableTool.GetVal<float>(roleController.info, "jumpcd");
            showController.jumpDownRate = HashtableTool.GetVal<float>(roleController.info, "jumpdownrate");
            showController.jumpGravity = HashtableTool.GetVal<float>(roleController.info, "jumpgravity");
            showController.jumpSpeed = HashtableTool.GetVal<float>(roleController.info, "jumpspeed");
            var rs = roleController.GetComponentsInChildren<Renderer>();
            foreach(var item in rs)
            {
                item.enabled = false;
            }
        }
        // Removing each handler before adding it keeps a single subscription for these two when
        // MyStart runs again.
        KServer.current.manager.proto.OnSyncCallBack -= FrameSync.current.ReciveSyncFrame;
        KServer.current.manager.proto.OnSyncCallBack += FrameSync.current.ReciveSyncFrame;
        FrameSync.current.OnSendSyncFrame -= SendSyncFrame;
        FrameSync.current.OnSendSyncFrame += SendSyncFrame;
        FrameSync.current.OnPreSendSyncFrame += PerSend;
        FrameSync.current.OnSyncFrameUpdate += FrameSync_current_OnSyncFrameUpdate;
        FrameSync.current.OnFrameSyncDestory += OnFrameSyncDestroy;
        // FrameSync is started only after its handlers are attached, so the first frames reach
        // them.
        FrameSync.current.MyStart();
        startTime = DateTime.Now;
        MonoBehaviourTool.StartCzfTask(this, AddEnergyTask(),"FightController.AddEnergyTask");
        if (OnFightStart != null)
        {
            OnFightStart();
        }

        ZSoundTool.instance.PlayMusic("fight",ZSoundTool.SoundType.fight);
        //生成弩车
        if (GamePara.CREATE_CROSSBOW)
        {
            // Crossbow towers sit at x = -14 and x = 14, both at y = -3.6; the right one is turned
            // 180 degrees around y.
            Vector2 cpos = new Vector2(-14, -3.6f);
            SkillServantManager.current.GetServantTeam(FightMap.current.loadL.crossbow, cpos, teamL, 0f, 0, "tower");
            Vector2 _cpos = new Vector2(14, -3.6f);
            var s = SkillServantManager.current.GetServantTeam(FightMap.current.loadR.crossbow, _cpos, teamR, 0f, 0, "tower");
            s.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        }
    }

    /// <summary>
    /// Instantiates the prefab for the formation's "roleid" at the team's rolePos. It then loads
    /// the formation and marges, registers the role with its team and with allRoles, and hooks
    /// RoleDie to its OnDie.
    /// </summary>
    public RoleController CreateRole(UserFormation userFormation)
    {
        Hashtable formation = userFormation.formation;
        Team team = userFormation.team;
        int userId = userFormation.userId;
        string userName = HashtableTool.GetVal<string>(userFormation.userInfo, "name");
        List<Hashtable> userMarge = userFormation.userMarges;
        int roleId = HashtableTool.GetVal<int>(formation, "roleid");
        RoleController role = Instantiate<RoleController>(RoleManager.current.GetRole(roleId));
        role.transform.SetParent(team.rolePos);
        role.transform.position = team.rolePos.position;
        role.transform.localRotation = Quaternion.identity;
        role.id = userId;
        role.accountName = userName;
        role.LoadFormation(formation);
        role.LoadUserMarge(userMarge);

        team.AddRole(role);
        role.MyStart(team.left);
        role.OnDie += RoleDie;
        allRoles[role.id] = role;
        // The count after insertion, so the first role gets 1 and the second gets 2. This slot
        // index is used by every SetSyncFrameData call for the role. A duplicate user id replaces
        // the earlier entry without raising the count.
        role.aiIndex = allRoles.Count;
        if (controlRoleId == role.id)
        {
            roleController = role;
            controlBigSkillId = GamePara.GetBigSkillId(roleController.roleId);
            // Marks a locally driven transform: the frame handler does not apply received
            // transform data to roles with netCodeType 1.
            roleController.roleTrans.netCodeType = 1;
        }
        role.formationData = userFormation;
        // Only the client with index 1 reads npcIds; it gives matching roles a RoleAI, and
        // CheckMyControl then lets it send their data.
        if (clientIndex == 1)
        {
            npcIds = HashtableTool.ToList<int>(data["npcIds"]);
            if (npcIds != null && npcIds.Count > 0 && npcIds.Contains(userId))
            {
                //如果是npc设置成AI
                role.gameObject.AddComponent<RoleAI>();
                role.isAI = true;
                role.roleTrans.netCodeType = 1;
            }
        }
        // Publishes the starting skill list before OnRoleCreated fires.
        SkillChange(role);
        if (OnRoleCreated != null)
        {
            OnRoleCreated(role);
        }
        return role;
    }



    public void SendSyncFrame(Hashtable ht)
    {
        // Single-player path. Each role table is re-keyed by its key 1 (K_RoleId) value, the frame
        // number is stamped, and the frame is handed straight to FrameSync as if it came from the
        // server.
        if (GamePara.FIGHT_SINGLE_TYPES.Contains(type))
        {
            Hashtable newht = new Hashtable();
            foreach (var item in ht.Values)
            {
                if (item == null)
                {
                    continue;
                }
                if (item is Hashtable)
                {
                    Hashtable itemht = (Hashtable)item;
                    int roleId = HashtableTool.GetVal<int>(itemht, (byte)1);
                    newht[roleId] = itemht;
                }
            }
            // With NEWGUIDE_STOPTIME on, the counter stays put, so the countdown stops. Otherwise
            // the post-increment stamps the current number and then advances it.
            newht[(byte)0] = GamePara.NEWGUIDE_STOPTIME ? standaloneFrameCount : standaloneFrameCount++;
            FrameSync.current.ReciveSyncFrame(newht);
            // Each local frame counts as 120 ms. With normalFightTime 180, the fight ends at frame
            // 1500 (1500 * 120 = 180000) with result 2. A missing config value defaults to 0,
            // which ends the fight on the first frame.
            if (standaloneFrameCount * 120 >= HashtableTool.GetVal<int>(GamePara.gameConfig, "normalFightTime",0)*1000)
            {
                StandaloneEnd(2);
            }
        }
        else
        {
            // Online path: the frame goes to the fight server for the current room.
            send += KServer.current.fightServer.Call(null, roomId, ht);
        }
    }

    public void StandaloneEnd(int win)
    {
        MonoBehaviourTool.StartCzfTask(this, StandaloneEndTask(win), null);
    }
    /// <summary>
    /// Any result other than 2 first waits about 2 s of fixed steps (100 steps at deltaTime 0.02)
    /// so that death animations can finish. It then builds a result table with zeroed statistics
    /// for each role, keyed by role id, and passes it to Stop. The local data here shadows the
    /// static one.
    /// </summary>
    IEnumerator StandaloneEndTask(int win)
    {
        if (win != 2)
        {
            float waitTime = 2f / CzfFixedUpdateManager.deltaTime;  //boss死了超时结束战斗   保证动画播放完
            for (int i = 0; i < waitTime; i++)
            {
                yield return CzfFixedUpdateManager.wait;
            }
        }
        Hashtable data = new Hashtable();
        data["isWin"] = win;
        // Stop only proceeds when this matches the static roomId, which it does here.
        data[(byte)254] = roomId;
        data["prize"] = null;

        Hashtable boxScores = new Hashtable();

        foreach (var item in allRoles.Values)
        {
            Hashtable status = new Hashtable();
            status["kill"] = 0;
            status["userid"] = item.id;
            status["team"] = item.left ? 0 : 1;
            status["death"] = 0;
            status["damage"] = 0;
            status["mvp"] = 0;
            status["name"] = item.accountName;
            status["KDA"] = 0;
            status["roleId"] = item.roleId;
            status["roleLv"] = item.lv; 
            status["skills"] = HashtableTool.GetVal<string>(item.formationData.formation, "skills");
            boxScores[item.id] = status;

        }
        data["boxscore"] = boxScores;
        current.Stop(data);
    }
    /// <summary>
    /// 检查自己是否可以控制的角色
    /// </summary>
    public bool CheckMyControl(RoleController role)
    {
        // A null role counts as controlled only on the client with index 1. Otherwise a role is
        // controlled when it is the player's own role, or an AI role on that client.
        if (role == null)
        {
            if (clientIndex == 1)
            {
                return true;
            }
            return false;
        }
        if (role.id == controlRoleId || (clientIndex == 1 && role.isAI))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 同步角色血量
    /// </summary>
    public void RoleDiff(int roleId, float hp, RoleController role, bool head)
    {
        // Only the client that controls the role reports the change; others receive it through the
        // frame.
        if (!CheckMyControl(role))
        {
            return;
        }
        // A null role writes into slot 0.
        int roleIndex = 0;
        if (role != null)
        {
            roleIndex = role.aiIndex;
        }
        // K_Role_DiffId and K_Role_DiffCount are parallel lists: entry i pairs a role id with its
        // hp value. Calls within the same frame append, so two hits in one frame send two pairs.
        List<int> enemyIds = FrameSync.current.GetSyncFrameData<List<int>>(K_Role_DiffId, roleIndex);
        if (enemyIds == null)
        {
            enemyIds = new List<int>();
        }
        enemyIds.Add(roleId);
        FrameSync.current.SetSyncFrameData(K_Role_DiffId, enemyIds, roleIndex);
        List<float> values = FrameSync.current.GetSyncFrameData<List<float>>(K_Role_DiffCount, roleIndex);
        if (values == null)
        {
            values = new List<float>();
        }
        values.Add(hp);
        FrameSync.current.SetSyncFrameData(K_Role_DiffCount, values, roleIndex);
    }
    /// <summary>
    /// 角色死亡处理
    /// </summary>
    void RoleDie(RoleController role,RoleController fromRole)
    {
        if (KServer.current != null && CheckMyControl(role))
        {
            // Writes the killer's id into the dead role's slot, or 0 when there is no killer.
            // Receivers treat a nonzero K_Die or an hp of exactly 0 as a death.
            FrameSync.current.SetSyncFrameData(K_Die, fromRole == null ? 0 : fromRole.id, role.aiIndex);
        }
    }
    /// <summary>
    /// Detaches the network callback and the send handler from a FrameSync being destroyed.
    /// </summary>
    void OnFrameSyncDestroy(FrameSync fs)
    {
        if (KServer.current != null)
        {
            KServer.current.manager.proto.OnSyncCallBack -= fs.ReciveSyncFrame;
        }
        fs.OnSendSyncFrame -= SendSyncFrame;

    }

    public bool CreateMage(int mageId, Vector2? pos = null, bool? drag = false)
    {
        // Returns true without acting when there is no controlled role.
        if (roleController == null)
        {
            return true;
        }
        // A tutorial hook can refuse the mage; drag defaults to false when the caller omits it.
        if (OnNewGuideCheckMage != null && !OnNewGuideCheckMage(mageId, pos, drag))
        {
            return false;
        }
        roleController.roleMage.CreateMage(mageId);
        return true;
    }

    public bool CheckCanTarget(Vector2 target)
    {
        // Converts from screen to world before any distance is measured.
        target = ScreenPointToFightPoint(target);
        RoleController role = GetRole(controlRoleId);
        if (role == null || role.gameObject == null)
        {
            return false;
        }
        // The squared distance is compared with 10, so targets closer than about 3.16 units to the
        // role's hit point are refused. The side check below only logs and refuses nothing.
        float distance = (target - (Vector2)role.harmAble.transform.position).sqrMagnitude;
        if ((!revertImage && target.x < role.transform.position.x + 2) || (revertImage && target.x > role.transform.position.x - 2))
        {
            Debug.Log("超出操作范围");
        }
        if (distance < 10f)
        {
            return false;
        }
        return true;
    }

    #region //基础设置
    /// <summary>
    /// Runs before each send. Controlled roles write their base info, and every role whose
    /// netCodeType is not 2 writes its transform into its own slot.
    /// </summary>
    private void PerSend()
    {

        foreach (var item in allRoles.Values)
        {
            if (CheckMyControl(item))
            {
                SetBaseInfo(item);
            }
            if (item.roleTrans.netCodeType != 2)
            {
                SetTransInfo(item);
            }
        }

    }
    void SetBaseInfo(RoleController role)
    {
        FrameSync.current.SetSyncFrameData((byte)K_RoleId, role.id, role.aiIndex);
        FrameSync.current.SetSyncFrameData((byte)K_RoleFormationIndex, role.formationData.index, role.aiIndex);
        // Hp is taken from the health slider's current value.
        FrameSync.current.SetSyncFrameData((byte)K_Role_Hp, role.harmAble.slider.value, role.aiIndex);

        // Collects frame data from every servant of the role's team, keyed by myId. K_Servant_AI
        // is written only when at least one servant returned data.
        Hashtable servantInfo = new Hashtable();
        foreach (var item in role.team.servants)
        {
            Hashtable h = item.GetSyncFrameData();
            if (h != null)
            {
                servantInfo.Add(item.myId, h);
            }
        }
        if (servantInfo.Count > 0)
        {
            FrameSync.current.SetSyncFrameData((byte)K_Servant_AI, servantInfo, role.aiIndex);
        }
    }

    void SetTransInfo( RoleController role)
    {
        FrameSync.current.SetSyncFrameData((byte)K_RoleId, role.id, role.aiIndex);
        FrameSync.current.SetSyncFrameData((byte)K_Role_Transform, role.roleTrans.GetStatus(), role.aiIndex);
    }
    #endregion
    /// <summary>
    /// 是否可以控制
    /// </summary>
    bool CanControl()
    {
        // Input is refused during the first 3 s of the countdown, after the fight ends, and while
        // the controlled role is missing or dead.
        if (startCountdown < 3f)
        {
            return false;
        }
        if (fightEnd)
        {
            return false;
        }
        if (roleController == null || roleController.gameObject == null||roleController.death)
        {
            return false;
        }

        return true;
    }

    #region //控制指令

    public void Jump()
    {
        if (!CanControl())
        {
            return;
        }
        if (!newGuide_canMove)
        {
            return;
        }
        roleController.Jump();
        if (OnMyRoleJump != null)
        {
            OnMyRoleJump();
        }
        if (GamePara.DEBUG_FRAME)
        {
            // Debug marker: key K_Test with value 99 is logged once here when set and again when
            // received, which shows the delay between the two.
            FrameSync.current.SetSyncFrameData((byte)FightController.K_Test, 99, roleController.aiIndex);
            Debug.Log("[" + frameCount + "]" + "Set:" + DateTime.Now.Second + "|" + DateTime.Now.Millisecond);
        }



    }


    /// <summary>
    /// 自动长按   选点攻击
    /// </summary>
    /// <param name="target"></param>
    public void SetTarget(Vector2 target, bool autoTarget = false, int skillId = 0)
    {
        // A plain attack target is stored even when control is refused, so the auto-attack in
        // AddEnergyTask starts once control is allowed.
        if (skillId == 0)
        {
            startAutoAttack = true;
            autoTargetPos = target;
        }
        if (!CanControl())
        {
            return;
        }
        RoleController role = roleController;
        // GamePara.normalAttack 0 turns off plain attacks; skill targets still pass.
        if (GamePara.normalAttack == 0 && skillId == 0)
        {
            return;
        }
        if (autoTarget)
        {
            target = role.team.otherTeam.GetNearPosition(role.transform.position, 4);
        }
        else
        {
            target = ScreenPointToFightPoint(target);
        }
        // The target must lie more than 5 units ahead of the role in the facing direction. For a
        // role at x = 2 without revertImage, x = 6 is refused and x = 8 passes.
        if ((!revertImage && target.x < role.transform.position.x + 5) || (revertImage && target.x > role.transform.position.x - 5))
        {
            Debug.Log("超出操作范围");
            return;
        }
        // Written to the frame only when the role accepted the target, so other clients replay
        // only accepted targets.
        if (roleController.SetTarget(target, skillId, false, true))
        {
            FrameSync.current.SetSyncFrameData((byte)FightController.K_SetTargetX, target.x, role.aiIndex);
            FrameSync.current.SetSyncFrameData((byte)FightController.K_SetTargetY, target.y, role.aiIndex);
            FrameSync.current.SetSyncFrameData((byte)FightController.K_SetTarget_SkillId, skillId, role.aiIndex);
        }
    }
    /// <summary>
    /// 取消天空制定
    /// </summary>
    public void UnSetTarget()
    {
        // Cleared even when control is refused, so auto-attack always stops.
        startAutoAttack = false;
        if (!CanControl())
        {
            return;
        }
        FrameSync.current.SetSyncFrameData((byte)FightController.K_Unset_Target, 1, roleController.aiIndex);
        roleController.UnSetTarget();
    }
    /// <summary>
    /// 移动
    /// </summary>
    /// <param name="moveType">-1:向左移动 0停止 1向右移动</param>
    public void Move(int moveType)
    {
        if (!CanControl())
        {
            return;
        }
        if (!newGuide_canMove)
        {
            return;
        }
        roleController.Move(moveType);
        if (OnMyRoleMove != null)
        {
            OnMyRoleMove(moveType);
        }
    }

    public void UseBigSkill()
    {
        // Big-skill attacks always aim automatically at the nearest enemy position.
        Attack(true, Vector2.zero, controlBigSkillId);
    }
    /// <summary>
    /// 攻击
    /// </summary>
    /// <param name="autoTarget">是否自动瞄准</param>
    public Vector3 Attack(bool autoTarget, Vector2 target, int skillId = 0)
    {
        // Returns the world target actually used, or Vector3.zero when refused. The checks run in
        // this order: control, the plain-attack switch, target resolution, hidden skills, the
        // tutorial attack and skill hooks, and the facing side.
        if (!CanControl())
        {
            return Vector3.zero;
        }
        if (GamePara.normalAttack == 0 && skillId == 0)
        {
            return Vector3.zero;
        }

        RoleController attackRole = GetRole(controlRoleId);
        if (autoTarget)
        {
            target = attackRole.team.otherTeam.GetNearPosition(attackRole.transform.position, 4);
        }
        else
        {
            target = ScreenPointToFightPoint(target);
        }
        // Copied to a local before it is tested and called.
        Func<int, bool> OnNewGuiderCheckHideSkill = this.OnNewGuiderCheckHideSkill;

        if (OnNewGuiderCheckHideSkill != null)
        {
            bool bl = OnNewGuiderCheckHideSkill(skillId);
            if (!bl)
            {
                return Vector3.zero;
            }
        }

        if (OnNewGuideCheckAttack != null && skillId == 0)
        {
            // While the tutorial attack hook is active, automatic plain attacks are refused.
            if (autoTarget)
            {
                return Vector3.zero;
            }
            if (OnNewGuideCheckAttack != null)
            {
                Vector2? newTarget = OnNewGuideCheckAttack(target);
                if (!newTarget.HasValue)
                {
                    return Vector3.zero;
                }
                target = newTarget.Value;
            }
        }

        if (OnNewGuideCheckSkill != null && skillId != 0)
        {
            Vector2? newTarget = OnNewGuideCheckSkill(target, skillId, autoTarget);
            if (!newTarget.HasValue)
            {
                return Vector3.zero;
            }
            target = newTarget.Value;
        }


        // A target behind the role cancels the auto-attack through UnSetTarget. The threshold here
        // is the role's own x, unlike the 5-unit margin in SetTarget.
        if ((!revertImage && target.x < attackRole.transform.position.x) || (revertImage && target.x > attackRole.transform.position.x))
        {
            Debug.Log("超出操作范围");
            UnSetTarget();
            return Vector3.zero;
        }
        attackRole.lastAutoTarget = autoTarget;
        attackRole.Attack(skillId, target, skillId);
        return target;
    }

    public Vector3 ScreenPointToFightPoint(Vector3 screenPoint)
    {
        // Takes the point on the ray at a distance equal to the camera's absolute z. For a camera
        // at z = -10 looking along z, that is the z = 0 fight plane.
        var ray = this.fightCamera.ScreenPointToRay(screenPoint);
        Vector3 pos=ray.GetPoint(Mathf.Abs(this.fightCamera.transform.position.z));
        return pos;
    }

    #endregion

    //框架工作逻辑
    #region //框架工作逻辑
    void FrameSync_current_OnSyncFrameUpdate(Hashtable target)
    {
        // Frame key 0 is the frame number. For example, with frameRate 6 and fixedDeltaTime 0.02,
        // frame 25 gives 25 * 6 * 0.02 = 3 s, the point at which input opens.
        frameCount = HashtableTool.GetVal<int>(target, (byte)0);
        startCountdown = frameCount * FrameSync.frameRate * FrameSync.fixedDeltaTime;
        if (OnStartCountdown != null)
        {
            OnStartCountdown(startCountdown);
        }
        if (startCountdown > 0.3f && !startEntra)
        {
            startEntra = true;
            foreach (var item in allRoles.Values)
            {
                item.roleBase.PlayEntrance();
            }
        }
        if (startCountdown > 3 && !showEntra)
        {
            showEntra = true;
        }
        // Each role table is matched by its K_RoleId to a spawned role; unknown ids are skipped
        // after GetRole logs an error.
        foreach (var item in target.Values)
        {
            if (!(item is Hashtable))
            {
                continue;
            }
            Hashtable roleData = (Hashtable)item;
            if (!roleData.ContainsKey(K_RoleId))
            {
                continue;
            }
            int roleId = HashtableTool.GetVal<int>(roleData, K_RoleId);
            var role = GetRole(roleId);
            if (role == null)
            {
                continue;
            }

            // Network jumps are applied to every role, including the controlled one.
            if (roleData.ContainsKey(K_NET_JUMP_X))
            {
                Vector2 nowPos = new Vector2(HashtableTool.GetVal<float>(roleData, (byte)K_NET_JUMP_X), HashtableTool.GetVal<float>(roleData, (byte)K_NET_JUMP_Y));
                Vector2 nowSpeedUp = new Vector2(HashtableTool.GetVal<float>(roleData, (byte)K_NET_JUMP_UPSPEED_X), HashtableTool.GetVal<float>(roleData, (byte)K_NET_JUMP_UPSPEED_Y));
                role.roleTrans.StartNetJump(nowPos, nowSpeedUp);
                if (GamePara.DEBUG_FRAME && role == roleController)
                {
                    showController.roleTrans.StartNetJump(nowPos, nowSpeedUp);
                }
            }
            if (GamePara.DEBUG_FRAME && roleData.ContainsKey((byte)K_Test))
            {
                Debug.Log("[" + frameCount + "]" + "Use:" + DateTime.Now.Second + "|" + DateTime.Now.Millisecond);
            }

            //创建召唤
            if (!CheckMyControl(role))
            {
                SkillServantManager.current.ServantCreateReceive(HashtableTool.GetValList<Hashtable>(roleData, K_Servant_Create, null));
            }
            //召唤AI
            if (roleData.ContainsKey((byte)K_Servant_AI))
            {
                Hashtable ht = HashtableTool.GetVal<Hashtable>(roleData, (byte)K_Servant_AI);
                if (ht != null)
                {
                    foreach (string aHt in ht.Keys)
                    {
                        SkillServant s = SkillServantManager.current.FindSrvantByMyId(aHt, role);
                        Hashtable sData = HashtableTool.GetVal<Hashtable>(ht, aHt);
                        if (s == null)
                        {
                            continue;
                        }
                        s.SetSyncFrameData(sData);
                    }
                }
            }

            //减少召唤
            if (!CheckMyControl(role))
            {
                // Parallel lists: entry i gives a servant id and the hp change applied to it.
                List<string> serverIdsMyId = HashtableTool.GetValList<string>(roleData, K_Servant_DiffId, null);
                List<float> serverHps = HashtableTool.GetValList<float>(roleData, K_Servant_DiffCount, null);
                if (serverIdsMyId != null&& serverHps != null)
                {
                    for (int i = 0; i < serverIdsMyId.Count; i++)
                    {
                        SkillServant s = SkillServant.GetServantById(serverIdsMyId[i]);
                        float hp = serverHps[i];
                        if (s != null && s.gameObject != null && s.harmAble!=null)
                        {
                            s.harmAble.DiffHp(hp, role, true);

                        }
                    }
                }
                //减少召唤
                List<string> closeKillMyId = HashtableTool.GetValList<string>(roleData, K_Servant_Die, null);
                if (closeKillMyId != null)
                {
                    foreach (string killMyId in closeKillMyId)
                    {
                        SkillServant s = SkillServant.GetServantById(killMyId);
                        if (s != null && s.gameObject != null)
                        {
                            s.MyDestroy(role, true);

                        }
                    }
                }
                //减少角色血量
                List<int> roleHps = HashtableTool.GetValList<int>(roleData, K_Role_DiffId, null);
                List<float> roleHpDiffs = HashtableTool.GetValList<float>(roleData, K_Role_DiffCount, null);
                if (roleHps != null && roleHpDiffs != null)
                {
                    for (int i = 0; i < roleHps.Count; i++)
                    {
                        RoleController r = GetRole(roleHps[i]);
                        float hp = roleHpDiffs[i];
                        if (r != null && r.gameObject != null)
                        {
                            r.harmAble.DiffHp(hp, role, true);
                        }
                    }
                }
            }
            //复活设置
            if (!CheckMyControl(role) && role != null && role.gameObject != null)
            {
                // Hp -1 means the key is absent, and the whole revive/death block is skipped.
                float roleHp = HashtableTool.GetVal<float>(roleData, K_Role_Hp, -1);
                if (roleHp >= 0)
                {
                    int addfromRoleId = HashtableTool.GetVal<int>(roleData, K_Die);
                    int reliveRoleId = HashtableTool.GetVal<int>(roleData, K_Role_ReLive, -1);
                    // A revive value of 0 or more revives the role. Otherwise a nonzero killer id
                    // or an hp of exactly 0 kills it, and continue skips the transform and the
                    // messages for this role in this frame.
                    if (reliveRoleId >= 0)
                    {
                        role.ReLive(reliveRoleId);

                    }
                    else
                    {
                        if (addfromRoleId != 0 || roleHp.Equals(0))
                        {
                            role.RoleDie2(GetRole(addfromRoleId));
                            continue;
                        }
                    }
                    // Received hp only lowers the slider. With local hp 80, a received 60 sets 60,
                    // while a received 90 leaves 80.
                    if (role.harmAble.slider.value > roleHp)
                    {
                        role.harmAble.slider.value = roleHp;
                    }
                }
            }




            //transform数据设置
            if (role.roleTrans.netCodeType != 1)
            {
                Hashtable statusHt = HashtableTool.GetVal<Hashtable>(roleData, (byte)K_Role_Transform);
                if (statusHt != null)
                {
                    role.roleTrans.SetStatus(statusHt);
                }
            }
            ExecMsg(role, roleData);

            #region//调试开关
            if (GamePara.DEBUG_FRAME && role == roleController)
            {
                Hashtable trans = HashtableTool.GetVal<Hashtable>(roleData, (byte)K_Role_Transform);
                if(trans!=null)
                    showController.roleTrans.SetStatus(trans);
            }
            #endregion
        }
    }

    void ExecMsg(RoleController role, Hashtable msg)
    {
        // Attacks are replayed for every role, the controlled one included, using the sent arrow
        // and role positions, the charge and the source skill.
        if (msg.ContainsKey(K_Attack))
        {
            int roleSkillID = HashtableTool.GetVal<int>(msg, (byte)K_Attack);
            float power = HashtableTool.GetVal<float>(msg, (byte)K_AttackCharge);
            int fromSkillID = HashtableTool.GetVal<int>(msg, (byte)K_Attack_From_SkillID);
            Vector2 targetPos = new Vector2
            {
                x = HashtableTool.GetVal<float>(msg, (byte)K_AttackTargetX),
                y = HashtableTool.GetVal<float>(msg, (byte)K_AttackTargetY)
            };
            Vector2 attackArrowPos = new Vector2
            {
                x = HashtableTool.GetVal<float>(msg, (byte)K_AttackArrowX),
                y = HashtableTool.GetVal<float>(msg, (byte)K_AttackArrowY)
            };
            Vector2 attackRolePos = new Vector2
            {
                x = HashtableTool.GetVal<float>(msg, (byte)K_AttackRoleX),
                y = HashtableTool.GetVal<float>(msg, (byte)K_AttackRoleY)
            };
            role.SetTarget(targetPos, roleSkillID, true, false);
            role.Attack(roleSkillID, targetPos, true, attackArrowPos, attackRolePos, power,fromSkillID);
            // A remote role that has been dead for more than 3 s is revived with the value under
            // K_RoleFormationIndex.
            if (role.death && role != roleController)
            {
                if(CzfFixedUpdateManager.time - role.deathTime > 3)
                {
                    int attackSkillid = HashtableTool.GetVal<int>(msg, (byte)K_RoleFormationIndex);
                    role.ReLive(attackSkillid);
                }
            }
        }
        // Target changes are replayed only for roles this client does not control, since local
        // input already set them.
        if (CheckMyControl(role))
        {
            return;
        }
        if (msg.ContainsKey(K_SetTargetX))
        {
            int roleSkillID = HashtableTool.GetVal<int>(msg, (byte)K_SetTarget_SkillId);
            Vector2 target = new Vector2
            {
                x = HashtableTool.GetVal<float>(msg, (byte)K_SetTargetX),
                y = HashtableTool.GetVal<float>(msg, (byte)K_SetTargetY)
            };
            role.SetTarget(target, roleSkillID, false, false);
        }
        if (msg.ContainsKey(K_Unset_Target))
        {
            role.UnSetTarget();
        }

    }


    #endregion

    #region//能量管理

    /// <summary>
    /// 改变能量
    /// </summary>
    /// <param name="role">角色</param>
    /// <param name="add">改变的值</param>
    public void ChangeEnergy(RoleController role, float add, bool showNum = true)
    {
        // Zero changes are ignored, and a role whose status stops energy gets no change.
        if (!add.Equals(0))
        {
            if (role.status.IsStopEnergy())
            {
                return;
            }
            if (showNum)
            {
                // Shows the floored amount when it is positive: 2.7 shows "2", and 0.6 shows
                // nothing.
                int wv = Mathf.FloorToInt(add);
                if (wv > 0)
                {
                    Canvas canvas = current.beforeCanvas;
                    Vector3 pos = TrasformTool.WorldPostionToCanvas(role.harmNumPos.position, canvas);
                    HarmNumberManager.current.ShowNums(wv.ToString(), canvas.transform, pos, NumColor.yellow);
                }
            }
            // A full role gains nothing and an empty role loses nothing. Other changes are clamped
            // to 0..energyMax before OnEnergyChange fires.
            if (role.energy >= role.energyMax && add > 0)
            {
                return;
            }
            if (role.energy <= 0 && add < 0)
            {
                return;
            }
            role.energy += add;
            role.energy = role.energy.Clamp(0, role.energyMax);
            if (OnEnergyChange != null)
            {
                OnEnergyChange(role, role.energy);
            }
        }
    }
    #endregion

    #region//怒气管理
    public void ChangeAnger(RoleController role, float val)
    {
        // While anger is locked, only decreases apply; the value is not clamped here.
        if (!role.angerLock || val < 0)
        {
            role.anger += val;
            if (OnAngryChange != null)
            {
                OnAngryChange(role, role.anger, role.angerLock);
            }
        }
    }

    public void ChangeAngerLock(RoleController role, bool l)
    {
        role.angerLock = l;
        if (OnAngryChange != null)
        {
            OnAngryChange(role, role.anger, role.angerLock);
        }
    }

    public void SkillChange(RoleController role)
    {
        // Builds the list only when something listens. formationSkillCount entries are read, so
        // role.skills must hold at least that many. Each id goes through status.ReplaceSkill when
        // a status exists.
        if (OnSkillChange != null)
        {
            int skillCount = HashtableTool.GetVal<int>(GamePara.gameConfig, "formationSkillCount");
            List<SkillInfo> results = new List<SkillInfo>(skillCount);
            for (int i = 0; i < skillCount; i++)
            {
                if (role.status != null)
                {
                    results.Add(SkillInfo.Create(role.status.ReplaceSkill(role.skills[i].id), role));
                }
                else
                {
                    results.Add(role.skills[i]);
                }
            }
            OnSkillChange(role, results);
        }
    }
    #endregion

    #region//// <summary>
    /// <summary>
    /// Keyed by user id; GetRole logs an error and returns null for an id it does not hold.
    /// </summary>
    public Dictionary<int, RoleController> allRoles = new Dictionary<int, RoleController>();
    public RoleController GetRole(int roleId)
    {
        RoleController role;
        if (allRoles.TryGetValue(roleId, out role))
        {

            return role;
        }
        Debug.LogError("角色ID不存在:" + roleId);
        return null;
    }
    #endregion

    #region// <summary>
    public void ActionCd(RoleController role, float val1, float val2, int skillId)
    {
        if(OnActionCd!=null)
            OnActionCd(role, val1, val2, skillId);
    }

    /// <summary>
    /// 特殊技能CD调用
    /// </summary>
    public void ActionCd2(RoleController role, float val1, float val2)
    {
        if (OnActionCd2 != null)
            OnActionCd2(role, val1, val2);
    }
    #endregion

    /// <summary>
    /// Ticks every 6 fixed steps. With deltaTime 0.02, timeRate is 0.12 s. Before
    /// energyAddSpeed2Time, each role gains timeRate / energyAddSpeed * rate: with energyAddSpeed 2
    /// and rate 1, that is 0.06 per tick. After it, the gain is also divided by energyAddSpeed2, so
    /// a factor of 0.5 gives 0.12 per tick. Time counts from the start of the task.
    /// </summary>
    IEnumerator AddEnergyTask()
    {
        float energyAddSpeed2 = GamePara.energyAddSpeed2;
        if (type == "2v2")
        {
            energyAddSpeed2 = GamePara.energyAddSpeed22v2;
        }

        float timeRate = CzfFixedUpdateManager.deltaTime * 6;
        float time = 0;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            yield return CzfFixedUpdateManager.wait;
            yield return CzfFixedUpdateManager.wait;
            yield return CzfFixedUpdateManager.wait;
            yield return CzfFixedUpdateManager.wait;
            yield return CzfFixedUpdateManager.wait;
            // The held-down auto-attack also fires on this same 6-step tick.
            if (startAutoAttack)
            {
                Attack(false, autoTargetPos);
            }
            time += timeRate;
            if (time > GamePara.energyAddSpeed2Time)
            {
                foreach (var item in teamL.roles.Values)
                {
                    ChangeEnergy(item, timeRate / (item.energyAddSpeed * energyAddSpeed2) * GamePara.DEFAULT_POWER_RECOVER_SPEED_RATE, false);
                }
                foreach (var item in teamR.roles.Values)
                {
                    ChangeEnergy(item, timeRate / (item.energyAddSpeed * energyAddSpeed2) * GamePara.DEFAULT_POWER_RECOVER_SPEED_RATE, false);
                    
                }
                if (!showDouble)
                {
                    showDouble = true;
                    ZSoundTool.instance.PlaySound("powerDouble", ZSoundTool.SoundType.ui);
                    FightEffect effect=EffectManager.current.CreateEffect("UI_PowerDouble", Vector3.up * 0f, transform.rotation, this.transform ,false);
                    if (revertImage)
                    {
                        effect.transform.Rotate(0, 180, 0);
                    }
                }
            }
            else
            {
                foreach (var item in teamL.roles.Values)
                {
                    ChangeEnergy(item, timeRate / item.energyAddSpeed * GamePara.DEFAULT_POWER_RECOVER_SPEED_RATE, false);
                }
                foreach (var item in teamR.roles.Values)
                {
                    ChangeEnergy(item, timeRate / item.energyAddSpeed * GamePara.DEFAULT_POWER_RECOVER_SPEED_RATE, false);
                   
                }
            }

        }
    }

    #region//新手引导专用方法

    //停止移动
    public void StopMove()
    {
        // Halts the role at once, and further Move and Jump calls are refused.
        roleController.Move(0);
        newGuide_canMove = false;
    }
    public void RestartMove(Bounds? moveRange, CzfEvent callback)
    {
        newGuide_canMove = true;
        // Any earlier position check is stopped. A new one starts only when a range that is not
        // default is given together with a callback.
        MonoBehaviourTool.StopCzfTask(this,iNewGuide_checkMovePos);
        if (moveRange != null && moveRange != default(Bounds) && callback != null)
            iNewGuide_checkMovePos = MonoBehaviourTool.StartCzfTask(this, NewGuideCheckRolePos(moveRange.Value, callback));
    }

    IEnumerator NewGuideCheckRolePos(Bounds posRange, CzfEvent callback)
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            // The callback fires once, when the role is strictly inside the range on x and y and
            // not jumping; the task then ends.
            if (posRange.max.x > roleController.transform.position.x)
                if (posRange.min.x < roleController.transform.position.x)
                    if (posRange.max.y > roleController.transform.position.y)
                        if (posRange.min.y < roleController.transform.position.y)
                            if (roleController.roleTrans.blnJumping == false)
                            {
                                if (callback != null)
                                    callback();
                                break;
                            }
        }
    }

    //停止攻击
    public void StopAttack()
    {
        // Every plain attack is refused until RestartAttackTask replaces this hook.
        OnNewGuideCheckAttack = (atkp) => { return null; };
    }
    public void RestartAttackTask(Bounds? clickRange, CzfFun<Vector2?> overTask, bool overReset = true)
    {
        // A null clickRange removes every restriction on plain attacks.
        OnNewGuideCheckAttack = null;
        if (clickRange != null)
        {
            var _bounds = clickRange.Value;
            OnNewGuideCheckAttack = (atkp) =>
            {
                // Only a world target strictly inside the bounds is accepted. The first accepted
                // attack removes the hook when overReset is true, and overTask may replace the
                // target.
                if (_bounds.max.x > atkp.x)
                    if (_bounds.min.x < atkp.x)
                        if (_bounds.max.y > atkp.y)
                            if (_bounds.min.y < atkp.y)
                            {
                                if (overReset)
                                    OnNewGuideCheckAttack = null;
                                if (overTask != null)
                                {
                                    Vector2? _atkvref = overTask();
                                    if (_atkvref != null)
                                        atkp = _atkvref.Value;
                                }
                                return atkp;
                            }
                return null;
            };
        }
    }


    public void StopSkill()
    {
        // Every skill attack is refused until RestartSkillTask replaces this hook.
        OnNewGuideCheckSkill = (atkp, skillid, auto) => { return null; };

    }

    public void RestartSkillTask(Bounds? clickRange, int? skillID, bool? autoCast, CzfFun<Vector2?> overTask)
    {
        OnNewGuideCheckSkill = null;
        OnNewGuideCheckSkill = (atkp, id, auto) =>
        {
            // Filters by skill id and the auto-cast flag when given. With a range, auto casts are
            // refused and the target must lie within the bounds, edges included.
            if (skillID.HasValue)
            {
                if (skillID.Value != id)
                {
                    return null;
                }
            }
            if (autoCast.HasValue)
            {
                if (autoCast.Value != auto)
                {
                    return null;
                }
            }

            if (clickRange.HasValue)
            {
                if (auto)
                {
                    return null;
                }
                var _bounds = clickRange.Value;
                if (_bounds.max.x < atkp.x || _bounds.min.x > atkp.x ||
                    _bounds.max.y < atkp.y || _bounds.min.y > atkp.y)
                {
                    return null;
                }

            }
            // The hook removes itself on the first accepted skill, before overTask may move the
            // target.
            OnNewGuideCheckSkill = null;
            if (overTask != null)
            {

                Vector2? _atkvref = overTask();
                if (_atkvref != null)
                    atkp = _atkvref.Value;
            }
            return atkp;
        };
    }

    /// <summary>
    /// Adds the id once and installs the shared hook that refuses every listed id.
    /// </summary>
    public void HideSkill(int skillid)
    {
        if (newGuiderCheckHideSkillList == null)
        {
            newGuiderCheckHideSkillList = new List<int>();
        }
        if (!newGuiderCheckHideSkillList.Contains(skillid))
        {
            newGuiderCheckHideSkillList.Add(skillid);
        }
        if (newGuiderCheckHideSkillList.Count > 0)
        {
            if (OnNewGuiderCheckHideSkill == null)
            {
                OnNewGuiderCheckHideSkill = (_skillid) =>
                {
                    if (newGuiderCheckHideSkillList.Contains(_skillid))
                    {
                        return false;
                    }
                    return true;
                };
            }
        }
        else
        {
            OnNewGuiderCheckHideSkill = null;
        }
    }

    public void ReshowSkill(int skillid)
    {
        if (newGuiderCheckHideSkillList == null)
        {
            OnNewGuiderCheckHideSkill = null;
            return;
        }
        // Removing the last id clears the hook, so all skills are allowed again.
        newGuiderCheckHideSkillList.Remove(skillid);

        if (newGuiderCheckHideSkillList.Count > 0)
        {
            if (OnNewGuiderCheckHideSkill == null)
            {
                OnNewGuiderCheckHideSkill = (_skillid) =>
                {
                    if (newGuiderCheckHideSkillList.Contains(_skillid))
                    {
                        return false;
                    }
                    return true;
                };
            }
        }
        else
        {
            OnNewGuiderCheckHideSkill = null;
        }
    }










    public void StopMage()
    {
        // Every mage creation is refused until RestartMageTask replaces this hook.
        OnNewGuideCheckMage = (mgi, posv, drag) => { return false; };
    }

    public void RestartMageTask(int? mageID, Bounds? bounds, bool? canDrag, CzfEvent overTask)
    {
        OnNewGuideCheckMage = null;
        OnNewGuideCheckMage = (mgi, posv, drag) =>
        {
            // Filters by mage id, and by drag when canDrag is given: a null drag is refused. A
            // range needs a screen position, which is converted to world space and checked with
            // edges included.
            if (mageID != null)
                if (mgi != mageID.Value)
                {
                    return false;
                }
            if (canDrag != null)
                if (drag == null)
                    return false;
                else if (canDrag.Value != drag.Value)
                {
                    return false;
                }
            if (bounds != null)
            {
                if (posv == null)
                {
                    return false;
                }
                var posvv = posv.Value;
                posvv =ScreenPointToFightPoint(posvv);
                var _bounds = bounds.Value;
                if (_bounds.max.x < posvv.x || _bounds.min.x > posvv.x ||
                            _bounds.max.y < posvv.y || _bounds.min.y > posvv.y)
                {
                    Debug.Log("裂变技能:越界" + _bounds + " " + posvv);
                    return false;
                }
            }
            // The hook removes itself on the first accepted mage and runs overTask before
            // CreateMage goes on.
            OnNewGuideCheckMage = null;
            if (overTask != null)
                overTask();
            return true;
        };
    }
    #endregion
}
