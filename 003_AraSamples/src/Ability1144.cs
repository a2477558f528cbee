/*
 * Drives a summoned servant that patrols a strip of the opposing team's stage and now and then
 * swoops onto the nearest enemy role. While it clings to that role it slows it, blinds it and
 * damages it about once per second. MyStart checks the spawn point, builds the movement bounds,
 * hands them to the base movement AI and starts MyTask and AttackTaskNet as tasks on the servant.
 * Only the controlling client decides when an attack starts or ends: it writes commands into
 * servant.syncFrameData, and they are acted on when they arrive through SetSyncFrameData. The
 * shared flags isAttack, canFindRole and hasGetAttack link the tasks, and InitStateAttackRole must
 * run whenever an attack ends so the target's debuffs are removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ability1144 : AbilityServantBaseMoveAI
{
    /// <summary>
    /// Half-width of the patrol strip around the spawn x, later clamped to the opponent stage.
    /// </summary>
    private float moveRangeX;
    /// <summary>
    /// Largest horizontal gap to the nearest enemy at which the controller starts an attack.
    /// </summary>
    private float attackRangeX;

    /// <summary>
    /// Cooldown in seconds, measured from lastAttackTime.
    /// </summary>
    private float attackInterval;
    /// <summary>
    /// Seconds the servant stays latched on a role after reaching it.
    /// </summary>
    private float crawlTime;

    /// <summary>
    /// Damage per hit while latched; one hit is dealt about every second.
    /// </summary>
    private float hurtAtOneSceond;


    private float jumpSpeed;

    private float moveSpeed;

    /// <summary>
    /// Speed of the straight swoop toward the target.
    /// </summary>
    private float flappingSpeed;
    /// <summary>
    /// Vertical offset above the target's position where the servant aims and then sits.
    /// </summary>
    private float flappingHight;

    private float jumpInterval1;
    private float jumpInterval2;
    private float stayInterval1;
    private float stayInterval2;

    /// <summary>
    /// Gravity passed to the base movement and used by AttackTask; FallDownTask uses its own fixed
    /// 10.
    /// </summary>
    private float g = 10;

    private string dieEffectName;

    //是否进入攻击生命周期
    public System.Action<bool> OnAttack;
    //是否正在拖拽玩家
    public System.Action<bool> OnDrag;
    /// <summary>
    /// 通知受击的委托
    /// </summary>
    public System.Action<CzfEvent> OnGetHit;
    //是否下落
    public System.Action<bool> OnFall;

    //随机函数
    System.Random random;


    /// <summary>
    /// Spans the patrol strip horizontally and 50 units upward from the opponent stage's top.
    /// </summary>
    Bounds moveBounds;
    /// <summary>
    /// Same height as moveBounds but the full opponent stage width; leaving it ends control of the
    /// servant.
    /// </summary>
    Bounds outBounds;

    SkillServant servant;


    /// <summary>
    /// Handle of the running MyTask, kept so it can be stopped before a restart or on ControlOver.
    /// </summary>
    CzfCoroutine myTaskC;
    CzfCoroutine fallDownTackC;

    /// <summary>
    /// The three movement runframes are shared with the base class through Start, and MyTask
    /// enables them only while not attacking.
    /// </summary>
    Runframe jumpRunFrame;
    Runframe moveRunFrame;
    Runframe actionRunFrame;
    Runframe attackRunFrame;

    /// <summary>
    /// Time of the last attack end; compared with attackInterval for the cooldown.
    /// </summary>
    float lastAttackTime;
    /// <summary>
    /// True from attack start to end; it blocks movement runframes and makes GetHarm ignore hits.
    /// </summary>
    bool isAttack;
    /// <summary>
    /// Number of times MyTask's body has been entered; any value above 1 triggers a full state
    /// reset.
    /// </summary>
    int runFrame;

    /// <summary>
    /// Stops the controller from sending a second start command until CMDOverAction sets it again.
    /// </summary>
    bool canFindRole;

    public Ability1144() { }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);

        // Config values are a '|' separated list, and missing entries fall back to the literals
        // below.
        string[] _val = HashtableTool.GetVal<string>(config, "abilitynumber").Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);

        // Calls run from the innermost outward, so entries are read in the order moveRangeX,
        // attackRangeX, attackInterval, crawlTime, hurtAtOneSceond, jumpSpeed, moveSpeed,
        // flappingSpeed, flappingHight, jump intervals, stay intervals, dieEffectName, g; each
        // literal beside an out parameter is its default.
        ZMethodTool.GetNextElement(
          ZMethodTool.GetNextElement(
            ZMethodTool.GetNextElement(
              ZMethodTool.GetNextElement(
                ZMethodTool.GetNextElement(
                  ZMethodTool.GetNextElement(
                    ZMethodTool.GetNextElement(
                      ZMethodTool.GetNextElement(
                        ZMethodTool.GetNextElement(
                          ZMethodTool.GetNextElement(
                            ZMethodTool.GetNextElement(
                              ZMethodTool.GetNextElement(
                                ZMethodTool.GetNextElement(_val, out moveRangeX, 7), out attackRangeX, 2), out attackInterval, 5), out crawlTime, 3), out hurtAtOneSceond, 10), out jumpSpeed, 8), out moveSpeed, 3), out flappingSpeed, 10), out flappingHight, 0.5f), out string _jumpIntervalS, "1.5", (_var) =>
                                {
                                    // The jump entry is itself a ',' pair; the second default is
                                    // twice the first, so "2" yields 2 and 4.
                                    string[] __val = _var.Split(',');
                                    ZMethodTool.GetNextElement(
                                        ZMethodTool.GetNextElement(
                                            __val, out jumpInterval1, 1.5f), out jumpInterval2, jumpInterval1 * 2f);
                                }), out string _stayIntervalS, "0.15", (_var) =>
                                {
                                    string[] __val = _var.Split(',');
                                    ZMethodTool.GetNextElement(
                                        ZMethodTool.GetNextElement(
                                            __val, out stayInterval1, 0.15f), out stayInterval2, stayInterval1 * 2);
                                }), out dieEffectName, "null"), out g, 10f);
    }

    public override void MyStart()
    {
        base.MyStart();

        // Seeding from the shared frame count gives every client the same random sequence for the
        // deterministic movement.
        random = new System.Random(FightController.current.frameCount);

        // The ability only works on a summoned SkillServant; otherwise it logs an error, unless a
        // SkillAffixManager is the parent, and does nothing.
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null)
        {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null)
            {
                Debug.LogError("Ability1139 只能挂载在召唤物上:" + TrasformTool.GetPath(sa.transform));
            }

            return;
        }

        RoleController hookRole = null;
        // The shared "ZHHX" collider list can hold an enemy role to hook right at spawn. The first
        // collider owned by an enemy RoleController is taken and removed from the list so it is
        // only used once.
        if (Trigger1040.tempDatas != null && Trigger1040.tempDatas.ContainsKey("ZHHX"))
        {
            List<MyCollider2D> mcList = Trigger1040.tempDatas["ZHHX"];
            MyCollider2D _mc = null;
            foreach (MyCollider2D mc in mcList)
            {
                if (mc == null) continue;
                HarmAble ha = mc.GetComponent<HarmAble>();
                if (ha != null && ha.owner is RoleController)
                {
                    RoleController rc = ha.owner as RoleController;
                    if (rc.team != servant.owner.team)
                    {
                        _mc = mc;
                        hookRole = rc;
                        break;
                    }
                }
            }
            if (_mc != null)
            {
                mcList.Remove(_mc);
            }
        }

        // Backdating by one interval makes the first attack available immediately.
        lastAttackTime = CzfFixedUpdateManager.time - attackInterval;

        if (servant != null)
        {
            // Removing before adding keeps the handler from being registered twice if MyStart runs
            // again.
            servant.OnSetSyncFrameDate -= SetSyncFrameData;
            servant.OnSetSyncFrameDate += SetSyncFrameData;
        }

        moveBounds = new Bounds();
        outBounds = new Bounds();
        if (servant != null && servant.owner != null)
        {
            Stage opponentStage = servant.owner.team.otherTeam.stageBase;
            // Bounds are the union of all opponent stages, starting from the main one.
            float min_x = opponentStage.myCollider.bounds.min.x, min_y = opponentStage.myCollider.bounds.min.y, max_x = opponentStage.myCollider.bounds.max.x, max_y = opponentStage.myCollider.bounds.max.y;
            foreach (Stage stage in servant.owner.team.otherTeam.stageBases)
            {
                min_x = min_x > stage.myCollider.bounds.min.x ? stage.myCollider.bounds.min.x : min_x;
                min_y = min_y > stage.myCollider.bounds.min.y ? stage.myCollider.bounds.min.y : min_y;

                max_x = max_x < stage.myCollider.bounds.max.x ? stage.myCollider.bounds.max.x : max_x;
                max_y = max_y < stage.myCollider.bounds.max.y ? stage.myCollider.bounds.max.y : max_y;
            }

            float sx = servant.transform.position.x;
            float sy = servant.transform.position.y;

            //出生位置在场地外  直接移除
            if ((sx < min_x + 0.1f && sx < max_x) || (sx > max_x - 0.1f && sx > min_x))
            {
                servant.MyDestroy(servant.owner, true);
                return;
            }
            //出生位置低于场地   直接移除
            if (sy < max_y - 0.7f)
            {
                servant.MyDestroy(servant.owner, true);
                return;
            }

            //出生位置贴到所在场地的表面
            Stage standAtStage = StandAtCheckStage(servant.transform.position, servant.owner.team.otherTeam, 0.7f);
            if (standAtStage != null)
            {
                servant.transform.position = servant.transform.position.SetY(standAtStage.myCollider.bounds.max.y);
            }

            // With spawn x 3, moveRangeX 7 and a stage spanning -5..5, the strip is -4..5 (the
            // right end is clamped), with center 0.5 and width 9. Only the main opponent stage is
            // used for clamping.
            float middlePos = servant.transform.position.x;
            float moveMin = middlePos - moveRangeX;
            float moveMax = middlePos + moveRangeX;

            if (moveMin < opponentStage.myCollider.bounds.min.x)
            {
                moveMin = opponentStage.myCollider.bounds.min.x;
            }
            if (moveMax > opponentStage.myCollider.bounds.max.x)
            {
                moveMax = opponentStage.myCollider.bounds.max.x;
            }
            moveBounds.center = new Vector3((moveMin + moveMax) / 2, opponentStage.myCollider.bounds.max.y + 25);
            moveBounds.size = new Vector3(moveMax - moveMin, 50);

            outBounds.center = new Vector3(opponentStage.myCollider.bounds.center.x, opponentStage.myCollider.bounds.max.y + 25, 0);
            outBounds.size = new Vector3(opponentStage.myCollider.bounds.size.x, 50);
        }

        jumpRunFrame = new Runframe();
        moveRunFrame = new Runframe();
        actionRunFrame = new Runframe();
        attackRunFrame = new Runframe();

        ActionData data = new ActionData() { actionBounds = moveBounds, outBounds = outBounds, jumpInterval = new Vector2(jumpInterval1, jumpInterval2), stayInterval = new Vector2(stayInterval1, stayInterval2), jumpSpeed = jumpSpeed, moveSpeed = moveSpeed, g = g };

        if (servant != null && servant.owner != null)
        {
            // Any earlier fall or main task is stopped first so two copies never move the servant
            // at once.
            if (fallDownTackC != null)
            {
                MonoBehaviourTool.StopCzfTask(servant, fallDownTackC);
                fallDownTackC = null;
            }
            if (myTaskC != null)
            {
                MonoBehaviourTool.StopCzfTask(servant, myTaskC);
                myTaskC = null;
            }
            myTaskC = MonoBehaviourTool.StartCzfTask(servant, MyTask,"Ability1144->MyTask");
            // Pausing and restarting the main task are reported through OnFall as falling and
            // landing.
            myTaskC.OnPause = (_coro) =>
            {
                if (OnFall != null)
                {
                    OnFall(true);
                }
            };
            myTaskC.OnRestart = (_coro) =>
            {
                if (OnFall != null)
                {
                    OnFall(false);
                }
            };

            servant.AddAction(myTaskC);

            //攻击通知
            MonoBehaviourTool.StartCzfTask(servant, AttackTaskNet(attackRunFrame));

            //受击通知
            servant.OnHarm -= GetHarm;
            servant.OnHarm += GetHarm;
        }

        // Hands the bounds, timings and runframes to the base movement AI; this must follow the
        // bounds setup above.
        Start(servant, random, jumpRunFrame, moveRunFrame, actionRunFrame, data);

        if (IsController)
        {
            if (hookRole != null)
            {
                // A role hooked at spawn starts the attack at once with zero wait and the swoop
                // skipped, so the servant goes straight to dragging it.
                Net_SendCMDStart(hookRole.id, 0f, true);

                MonoBehaviourTool.StartCzfTask(servant, SelfAttackAnimation(hookRole));
            }
        }
    }
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
    }
    public override void MyStop()
    {
        base.MyStop();

        if (servant != null)
        {
            servant.OnSetSyncFrameDate -= SetSyncFrameData;
            //吐血死亡
            if (servant.harmAble.slider.value <= 0 && dieEffectName != null)
            {
                FightEffect fe = EffectManager.current.CreateEffect(dieEffectName, servant.transform.position, Quaternion.identity, null);

                HuanXiongDie_Effect hxde = fe as HuanXiongDie_Effect;
                if (hxde != null)
                {
                    // The effect faces the same horizontal side as the servant and, when a stage
                    // lies within 1.5 below, is given an end point on that stage's top.
                    hxde.transform.right = servant.transform.right.x > 0 ? Vector3.right : Vector3.left;

                    Stage standAtStage = CheckStage(servant.transform.position, servant.owner.team.otherTeam, 1.5f);
                    if (standAtStage != null)
                    {
                        Vector3 pos = servant.transform.position;
                        pos = pos.SetY(standAtStage.myCollider.bounds.max.y);
                        hxde.SetEndPos(pos, 1.2f);
                    }
                }
            }

            // Releases the action lock taken by CMDStartAction in case the servant stops
            // mid-attack.
            servant.lockAction = false;
        }

        InitStateAttackRole();
    }

    IEnumerator MyTask()
    {
        runFrame++;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;

            // While frozen or playing a hit reaction, the runframe states are left as they were.
            if (servant.status.IsFrozen() || hasGetAttack) continue;

            // Re-entering the body aborts any attack in progress, breaks every runframe and clears
            // the target's debuffs. The controller then ends control if the servant is outside
            // outBounds, either to the side or below it.
            if (runFrame > 1)
            {
                isAttack = false;
                runFrame = 1;
                jumpRunFrame.Break();
                moveRunFrame.Break();
                actionRunFrame.Break();
                attackRunFrame.Break();

                InitStateAttackRole();
                


                if (IsController)
                {
                    if (servant.transform.position.x > outBounds.max.x || servant.transform.position.x < outBounds.min.x || servant.transform.position.y < outBounds.min.y)
                    {
                        Net_SendControlOver(servant.transform.position);
                    }
                }
            }

            // Movement, jumping and actions are allowed only while not attacking; the attack
            // runframe always stays enabled.
            jumpRunFrame.SetState(!isAttack);
            moveRunFrame.SetState(!isAttack);
            actionRunFrame.SetState(!isAttack);
            attackRunFrame.SetState(true);
        }
    }

    void SetSyncFrameData(Hashtable ht)
    {
        // Each sync packet may hold several commands keyed by byte; unknown keys are ignored.
        foreach (byte key in ht.Keys)
        {
            switch (key)
            {
                case syncData_startAttach:
                    Net_ReceiveCMDStart(ht[key]);
                    break;
                case syncData_overAttach:
                    Net_ReceiveCMDOver(ht[key]);
                    break;
                case syncData_controlOver:
                    Net_ReceiveControlOver(ht[key]);
                    break;
                default:
                    break;
            }
        }
    }

    //开始啄取数据包
    const byte syncData_startAttach = 2;
    //结束啄取数据包
    const byte syncData_overAttach = 4;
    //控制结束
    const byte syncData_controlOver = 6;

    void Net_SendCMDStart(int roleID, float flappingTime, bool passFlapping)
    {
        Hashtable data = new Hashtable();
        // Payload keys 2, 3 and 5 carry role id, wait time before the swoop, and whether to skip
        // the swoop; Net_ReceiveCMDStart reads the same keys.
        data[2] = roleID;
        data[3] = flappingTime;
        data[5] = passFlapping;

        servant.syncFrameData[syncData_startAttach] = data;
    }
    void Net_SendCMDOver(Vector2 pos)
    {
        Hashtable data = new Hashtable();
        data["x"] = pos.x;
        data["y"] = pos.y;

        servant.syncFrameData[syncData_overAttach] = data;
    }
    void Net_SendControlOver(Vector2 pos)
    {
        Hashtable data = new Hashtable();
        data["x"] = pos.x;
        data["y"] = pos.y;

        servant.syncFrameData[syncData_controlOver] = data;
    }

    void Net_ReceiveCMDStart(object data)
    {
        if (data is Hashtable)
        {
            Hashtable ht = data as Hashtable;

            // The role is looked up by id among the enemy team; if no match is found the command
            // is dropped and no attack starts.
            int roleID = HashtableTool.GetVal<int>(ht, 2, 0);

            List<RoleController> rcs = servant.owner.team.otherTeam.GetAllRole();
            RoleController rc = null;
            for (int i = 0; i < rcs.Count; i++)
            {
                if (rcs[i].id == roleID)
                {
                    rc = rcs[i];
                    break;
                }
            }

            if (rc != null && CMDStartAction != null)
            {
                // Missing values fall back to a 0.5 s wait and a normal swoop.
                float flappingTime = HashtableTool.GetVal<float>(ht, 3, 0.5f);
                bool passFlapping = HashtableTool.GetVal<bool>(ht, 5, false);
                CMDStartAction.Invoke(rc, flappingTime, passFlapping);
            }
        }
    }
    void Net_ReceiveCMDOver(object data)
    {
        if (data is Hashtable)
        {
            Hashtable ht = data as Hashtable;

            // The end position from the controller overrides the local one so every client resumes
            // movement from the same point.
            Vector2 newPos = new Vector2(HashtableTool.GetVal<float>(ht, "x"), HashtableTool.GetVal<float>(ht, "y"));

            if (CMDOverAction != null)
            {
                CMDOverAction.Invoke(newPos);
            }
        }
    }
    void Net_ReceiveControlOver(object data)
    {
        if (data is Hashtable)
        {
            // Ending control stops normal behaviour and lets the servant fall for 5 seconds before
            // it is destroyed.
            MonoBehaviourTool.StopCzfTask(servant, myTaskC);
            myTaskC = null;
            if (fallDownTackC != null)
            {
                MonoBehaviourTool.StopCzfTask(servant, fallDownTackC);
                fallDownTackC = null;
            }
            fallDownTackC = MonoBehaviourTool.StartCzfTask(servant, FallDownTask());
        }
    }

    CzfEvent<RoleController, float, bool> CMDStartAction;
    CzfEvent<Vector2> CMDOverAction;

    /// <summary>
    /// 啄取 网络方案
    /// </summary>
    /// <returns></returns>
    IEnumerator AttackTaskNet(Runframe attackRunFrame)
    {
        canFindRole = true;
        bool startAttackStated = false;
        RoleController attack_Role = null;
        float flappingWaitTime = 0.5f;
        bool passFlapping = false;
        // Runs on every client when a start command arrives: it stores the target and phase
        // settings, marks the attack as started and locks the servant's actions.
        CMDStartAction = (RoleController _roleController, float _flappingWaitTime, bool _passFlapping) =>
        {
            attack_Role = _roleController;
            flappingWaitTime = _flappingWaitTime;
            passFlapping = _passFlapping;
            startAttackStated = true;

            isAttack = true;
            servant.lockAction = true;
        };
        CMDOverAction = (Vector2 _newPos) =>
        {
            servant.transform.position = _newPos;

            // Reseeding from the frame count and resetting the base AI keeps movement identical on
            // all clients after an attack, whose length can vary. The cooldown restarts from now.
            random = new System.Random(FightController.current.frameCount);
            ResetRandom(random);

            startAttackStated = false;
            isAttack = false;
            canFindRole = true;

            InitStateAttackRole();

            lastAttackTime = CzfFixedUpdateManager.time;

            if (OnAttack != null)
            {
                OnAttack(false);
            }
            if (OnDrag != null)
            {
                OnDrag(false);
            }

            servant.lockAction = false;

        };

        while (true)
        {
            yield return CzfFixedUpdateManager.wait;

            //只有当前可以执行动作的时候能够攻击
            if (!attackRunFrame.CanRun) { continue; }

            // Only the controller looks for a target, and only when no attack is running and none
            // is pending.
            if (IsController && !startAttackStated && canFindRole)
            {
                bool canAttack = true;
                //攻击cd
                if (CzfFixedUpdateManager.time - lastAttackTime < attackInterval)
                {
                    canAttack = false;
                }

                //跳跃中 不攻击
                if (canAttack && blnJumping)
                {
                    canAttack = false;
                }

                RoleController nearRC = servant.owner.team.otherTeam.GetNearRole(servant.transform.position);

                //没有人不攻击
                if (canAttack && nearRC == null) { canAttack = false; }

                //目标玩家不在可攻击的高度
                if (canAttack && nearRC.myCollider.coll.bounds.min.y + 0.5f < servant.myCollider.coll.bounds.min.y)
                {
                    canAttack = false;
                }
                if (canAttack && nearRC.myCollider.coll.bounds.min.y - 1f > servant.myCollider.coll.bounds.min.y)
                {
                    canAttack = false;
                }

                //判断与目标的水平距离
                if (canAttack && Mathf.Abs(nearRC.transform.position.x - servant.transform.position.x) > attackRangeX)
                {
                    canAttack = false;
                }

                // The start is only sent here; the attack itself begins when the command comes
                // back through SetSyncFrameData.
                if (canAttack)
                {
                    canFindRole = false;

                    Net_SendCMDStart(nearRC.id, 0.5f, false);
                }
            }

            // The phases are a wait of flappingWaitTime, a straight swoop, then dragging for
            // crawlTime. Each phase counts time only on ticks where attackRunFrame can run, and
            // exits early when the attack is cleared.
            if (startAttackStated && isAttack)
            {
                //俯冲前等待
                float waitFlappingTime = flappingWaitTime;
                while (waitFlappingTime > 0)
                {
                    //被打断了
                    if (!startAttackStated || !isAttack)
                    {
                        break;
                    }

                    yield return CzfFixedUpdateManager.wait;

                    //只有当前可以执行动作的时候能够攻击
                    if (!attackRunFrame.CanRun) continue;
                    //被打断了
                    if (!startAttackStated || !isAttack)
                    {
                        break;
                    }

                    waitFlappingTime -= CzfFixedUpdateManager.deltaTime;
                }

                if (attack_Role != null)
                {
                    //俯冲
                    while (!passFlapping)
                    {
                        if (OnAttack != null)
                        {
                            OnAttack(true);
                        }

                        //被打断了
                        if (!startAttackStated || !isAttack)
                        {
                            if (OnAttack != null)
                            {
                                OnAttack(false);
                            }
                            break;
                        }

                        yield return CzfFixedUpdateManager.wait;

                        //只有当前可以执行动作的时候能够攻击
                        if (!attackRunFrame.CanRun) continue;
                        //被打断了
                        if (!startAttackStated || !isAttack)
                        {
                            if (OnAttack != null)
                            {
                                OnAttack(false);
                            }
                            break;
                        }

                        // Aims at a point flappingHight above the target and moves flappingSpeed
                        // units per second along that line.
                        Vector2 flapArm = attack_Role.transform.position + Vector3.up * flappingHight - servant.transform.position;
                        float _distance = flapArm.magnitude;

                        flapArm.Normalize();

                        SetServantArm(servant, flapArm);

                        //移动一帧距离;
                        Vector2 moveVec = flapArm * flappingSpeed * CzfFixedUpdateManager.deltaTime;
                        float moveDis = moveVec.magnitude;
                        // The swoop ends when the next step would overshoot or leave under 0.1.
                        // With 0.25 left and a step of 0.2, the remaining 0.05 ends it and the
                        // position snaps onto the target.
                        if (moveDis > _distance || _distance - moveDis < 0.1f)
                        {
                            if (OnAttack != null)
                            {
                                OnAttack(false);
                            }
                            break;
                        }

                        servant.transform.position += (Vector3)moveVec;
                    }

                    if (startAttackStated && isAttack)
                    {
                        // Snaps onto the target and applies the slow and blind only if the attack
                        // was not interrupted during the swoop.
                        servant.transform.position = attack_Role.transform.position + Vector3.up * flappingHight;

                        SetStateAttackRole(attack_Role);
                    }

                    float _crawlTime = crawlTime;
                    float harmTargetTime = 0;

                    if (OnDrag != null)
                    {
                        OnDrag(true);
                    }

                    // While dragging, the servant stays glued above the target, which is why the
                    // target's own movement carries it along.
                    while (_crawlTime > 0)
                    {
                        //被打断了
                        if (!startAttackStated || !isAttack)
                        {
                            break;
                        }

                        yield return CzfFixedUpdateManager.wait;

                        //被打断了
                        if (!startAttackStated || !isAttack)
                        {
                            break;
                        }

                        //只有当前可以执行动作的时候能够攻击
                        if (!attackRunFrame.CanRun) continue;

                        _crawlTime -= CzfFixedUpdateManager.deltaTime;

                        servant.transform.position = attack_Role.transform.position + Vector3.up * flappingHight;
                        // Only the controller deals damage. harmTargetTime starts at 0, so the
                        // first counted tick hits and then roughly every second follows; crawlTime
                        // 3 gives about three hits.
                        if (IsController)
                        {
                            harmTargetTime -= CzfFixedUpdateManager.deltaTime;
                            if (harmTargetTime < 0)
                            {
                                harmTargetTime = 1;
                                attack_Role.harmAble.Harm(hurtAtOneSceond, servant);
                            }
                        }
                    }

                    if (OnDrag != null)
                    {
                        OnDrag(false);
                    }

                    // Clears the target's debuffs locally; the controller then sends the end
                    // command, which resets the remaining flags on all clients.
                    InitStateAttackRole();

                    isAttack = false;


                    if (IsController)
                    {
                        Net_SendCMDOver(servant.transform.position);
                    }
                }
            }
        }


    }
    IEnumerator SelfAttackAnimation(RoleController targetRole)
    {
        isAttack = true;
        // Number of ticks for the local hook animation; each tick moves the servant 40% of the
        // remaining distance toward the point above the target.
        int count = (int)((FrameSync.fixedDeltaTime * FrameSync.frameRate - CzfSingleton<FrameSync>.current.nowRate) / FrameSync.fixedDeltaTime);
        for (int i = 0; i < count; i++)
        {
            servant.transform.position = Vector3.Lerp(servant.transform.position, targetRole.transform.position + Vector3.up * flappingHight, 0.4f);
            yield return CzfFixedUpdateManager.wait;
        }
    }

    /// <summary>
    /// True when this client controls the servant's owner; without a servant it is false.
    /// </summary>
    bool IsController { get { if (servant != null) { return FightController.current.CheckMyControl(servant.owner); } return false; } }

    bool hasGetAttack = false;
    void GetHarm(float harm, MonoBehaviour fromTarget)
    {
        // Hits taken while jumping or attacking trigger no hit reaction.
        if (blnJumping) return;
        if (isAttack) return;

        // MyTask pauses until the OnGetHit listener invokes the callback that clears hasGetAttack;
        // without a listener nothing pauses.
        if (OnGetHit != null)
        {
            hasGetAttack = true;
            OnGetHit(() => { hasGetAttack = false; });
        }
    }

    IEnumerator FallDownTask()
    {
        // Falls for 5 seconds under a fixed gravity of 10, starting from rest, moving about 125
        // units down, then destroys the servant.
        float time = 5;
        Vector2 speed = Vector2.zero;
        while (time > 0)
        {
            time -= CzfFixedUpdateManager.deltaTime;
            yield return CzfFixedUpdateManager.wait;

            speed += Vector2.down * 10 * CzfFixedUpdateManager.deltaTime;

            servant.transform.position += (Vector3)speed * CzfFixedUpdateManager.deltaTime;
        }

        servant.MyDestroy(servant.owner, true);
    }

    RoleController flappingRole;
    void SetStateAttackRole(RoleController role)
    {
        // Only one role carries the debuffs at a time; any previous target is released first.
        if (flappingRole != null)
        {
            InitStateAttackRole();
        }

        flappingRole = role;

        // The values added here must match those removed in InitStateAttackRole exactly, or the
        // role keeps the effect.
        flappingRole.status.moveRate.Add(0.5f);
        flappingRole.status.blind.Add(true);
    }
    /// <summary>
    /// Safe to call repeatedly: after the first call flappingRole is null and later calls do
    /// nothing.
    /// </summary>
    void InitStateAttackRole()
    {
        if (flappingRole != null)
        {
            flappingRole.status.moveRate.Remove(0.5f);
            flappingRole.status.blind.Remove(true);

            flappingRole = null;
        }
    }

    IEnumerator AttackTask()
    {
        bool canRun = false;

        // Events set flags, and the local functions read and clear them, so each runframe change
        // or break is consumed by one check.
        attackRunFrame.OnRunframeChanged += () => { canRun = true; };
        bool _canRun() { bool _cache = canRun; canRun = false; return _cache; }
        bool isBreak = false;
        attackRunFrame.OnBreak += () => { isBreak = true; };
        bool _isBreak() { bool _cache = isBreak; isBreak = false; return _cache; }

        while (true)
        {
            yield return CzfFixedUpdateManager.wait;


            //只有当前可以执行动作的时候能够攻击
            if (!_canRun()) { continue; }

            //攻击冷却 不能执行动作时停止计时
            while (CzfFixedUpdateManager.time - lastAttackTime < attackInterval)
            {
                yield return CzfFixedUpdateManager.wait;

                if (!_canRun())
                {
                    lastAttackTime += CzfFixedUpdateManager.deltaTime;
                }
            }
            lastAttackTime = CzfFixedUpdateManager.time;

            RoleController nearRC = null;
            Vector2 offset = Vector2.zero;
            Vector2 v = Vector2.zero;
            while (true)
            {
                yield return CzfFixedUpdateManager.wait;

                //只有当前可以执行动作的时候能够攻击
                if (!_canRun()) continue;

                if (blnJumping) continue;

                //距离最近的敌人应该没有等于null的情况才对
                nearRC = servant.owner.team.otherTeam.GetNearRole(servant.transform.position);
                if (nearRC == null) { continue; }
                // The target's bottom must lie between 0.3 below the servant's bottom and 0.3
                // above its top.
                if (nearRC.myCollider.coll.bounds.min.y + 0.3f < servant.myCollider.coll.bounds.min.y) { continue; }
                if (nearRC.myCollider.coll.bounds.min.y - 0.3f > servant.myCollider.coll.bounds.max.y) { continue; }

                offset = VectorTool.SetZ(nearRC.transform.position, servant.transform.position.z) - servant.transform.position;
                float distance = offset.magnitude;

                //目标玩家的距离大于可攻击距离
                if (distance > attackInterval)
                {
                    continue;
                }

                //无法击中目标
                v = GetSpeed(servant.transform.position, nearRC.transform.position + Vector3.up * flappingHight, g, flappingSpeed);
                if (v.Equals(Vector2.zero)) continue;

                //无法击中目标
                if (Mathf.Abs(v.x) < 0.1f) continue;

                break;
            }

            // Flight time is horizontal distance over horizontal speed; an offset of 3 at v.x 6
            // gives 0.5 s.
            float attackTime = Mathf.Abs(offset.x / v.x);

            isAttack = true;
            bool getRole = false;


            SetServantArm(servant, offset);

            float readForAttack = 0.5f;
            bool ready = true;
            while (readForAttack > 0)
            {
                yield return CzfFixedUpdateManager.wait;

                //只有当前可以执行动作的时候能够攻击
                if (!_canRun()) continue;

                //被打断了
                if (_isBreak())
                {
                    ready = false;
                    break;
                }

                readForAttack -= CzfFixedUpdateManager.deltaTime;
            }

            // An interrupted wind-up cancels the attack and restarts the cooldown.
            if (!ready)
            {
                spaceHSpeed = 0;
                isAttack = false;

                lastAttackTime = CzfFixedUpdateManager.time;
                continue;
            }

            //俯冲
            while (attackTime > 0)
            {
                yield return CzfFixedUpdateManager.wait;

                //只有当前可以执行动作的时候能够攻击
                if (!_canRun()) continue;

                //被打断了
                if (_isBreak())
                {
                    break;
                }

                attackTime -= CzfFixedUpdateManager.deltaTime;

                v = v + Vector2.down * g * CzfFixedUpdateManager.deltaTime;
                servant.transform.Translate(v * CzfFixedUpdateManager.deltaTime, Space.World);

                // A hit is registered when the servant is within 1 unit of the point above the
                // target, comparing x and y only.
                if (Vector3.Distance(VectorTool.SetZ(servant.transform.position, 0), VectorTool.SetZ(nearRC.transform.position + Vector3.up * flappingHight, 0)) < 1)
                {
                    getRole = true;
                    break;
                }
            }

            if (!getRole)
            {
                // On a miss, the last horizontal velocity is kept in spaceHSpeed, and the cooldown
                // restarts.
                spaceHSpeed = v.x;
                isAttack = false;

                lastAttackTime = CzfFixedUpdateManager.time;
                continue;
            }

            spaceHSpeed = 0;
            upSpeed = 0;

            Vector2 crawlOffset = nearRC.transform.position - servant.transform.position;
            SetStateAttackRole(nearRC);
            float _crawlTime = crawlTime;

            float harmTargetTime = 0;
            while (_crawlTime > 0)
            {
                yield return CzfFixedUpdateManager.wait;

                //只有当前可以执行动作的时候能够攻击
                if (!_canRun()) continue;

                //被打断了
                if (_isBreak())
                {
                    break;
                }

                _crawlTime -= CzfFixedUpdateManager.deltaTime;

                // The gap to the target shrinks by 30% per counted tick until it is under 0.5, so
                // 2 becomes 1.4, 0.98, 0.686 and then 0.48, where it stops.
                if (crawlOffset.magnitude > 0.5f)
                {
                    crawlOffset = Vector2.Lerp(crawlOffset, Vector2.zero, 0.30f);
                }


                servant.transform.position = nearRC.transform.position - (Vector3)crawlOffset;

                harmTargetTime -= CzfFixedUpdateManager.deltaTime;
                if (harmTargetTime < 0)
                {
                    harmTargetTime = 1;
                    nearRC.harmAble.Harm(hurtAtOneSceond, servant);
                }
            }

            isAttack = false;

            InitStateAttackRole();

            lastAttackTime = CzfFixedUpdateManager.time;
        }
    }
}
