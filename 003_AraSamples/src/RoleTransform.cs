/*
 * Moves a role on each fixed step of CzfFixedUpdateManager. The step covers jumping under gravity,
 * walking along transform.right, knockback, recoil, landing on the stage returned by
 * role.team.CheckStage, and clamping inside the team's down stage. Roles with netCodeType 2 run no
 * physics and replay positions given through SetStatus; other roles simulate and record each
 * step's position for GetStatus to hand off. StartNetJump switches the role into a netJumping mode
 * that it leaves on landing, after which one SetStatus call is skipped. The standRoles list of
 * each stage is updated as the role lands on it or leaves it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoleTransform : MonoBehaviour {
    /// <summary>
    /// netCodeType 2 makes Jump, SetRecoil, SetSpeed and SetBackSpeed do nothing, and makes
    /// MyFixedUpdate replay listPosX/listPosY instead of simulating.
    /// </summary>
    [HideInInspector]
    public int netCodeType;
    public float upSpeed;
    public float speed;
    [HideInInspector]
    private float backSpeed;
    [HideInInspector]
    private float recoil;
    [HideInInspector]
    public float friction = 10;
    [HideInInspector]
    public bool blnJumping;
    [HideInInspector]
    public Stage now;
    [HideInInspector]
    public bool ignoreTrans;

    public bool netJumping;
    public event CzfEvent<RoleTransform> OnJump;
    float jumpCD;
    float startJumpTime;

    /// <summary>
    /// Keys of the status Hashtable. GetStatus writes them and SetStatus reads them, so both sides
    /// must agree on these values.
    /// </summary>
    const byte K_upSpeed = 7;
    const byte K_speed = 2;
    const byte K_blnJumping = 3;
    const byte K_pos_X = 9;
    const byte K_pos_Y = 5;
    const byte K_jumpEvent = 6;

    /// <summary>
    /// Set by Jump2 and reported once: GetStatus copies it out and resets it.
    /// </summary>
    bool jumpEvent;
    int listIndex;
    Hashtable status = new Hashtable();
    RoleController role;
    CzfCoroutine myTask;
    /// <summary>
    /// Positions recorded at the start of each MyFixedUpdate1 step. GetStatus hands these lists out
    /// and starts new ones, so the returned lists are not added to later.
    /// </summary>
    List<float> listPosXCatch = new List<float>();
    List<float> listPosYCatch = new List<float>();
    public List<float> listPosX = new List<float>();
    public List<float> listPosY = new List<float>();

    Stage last;
    float stayTime;


    public virtual void Jump()
    {
        if (netCodeType == 2)
        {
            return;
        }
        // The role can't jump during knockback, during the post-landing jumpCD, or while already
        // airborne.
        if (backSpeed > 0)
        {
            return;
        }
        if (jumpCD > 0)
        {
            return;
        }
        if (!blnJumping)
        {
            Jump2();
        }
    }

    public void Jump2()
    {
        upSpeed = role.jumpSpeed;
        blnJumping = true;
        jumpEvent = true;
        if (OnJump != null)
        {
            OnJump(this);
        }
    }

    public void SetRecoil(float recoil)
    {
        if (netCodeType == 2)
        {
            return;
        }
        if (blnJumping)
        {
            // Recoil applies only in the air, and it both sets upSpeed and starts a push back
            // along -transform.right: recoil 0.5 gives 4.
            this.recoil = upSpeed = recoil * 8;
        }
    }

    public void SetSpeed(float speed)
    {
        // During a net jump, the horizontal speed given to StartNetJump is kept.
        if (netJumping)
        {
            return;
        }
        if (netCodeType == 2)
        {
            return;
        }
        this.speed = speed;


    }

    public void SetBackSpeed(float backSpeed, float a)
    {
        if (netCodeType == 2)
        {
            return;
        }
        this.backSpeed = backSpeed;
        // friction here is the rate per second at which backSpeed decays.
        friction = a;
    }

    public void StartNetJump(Vector2 pos, Vector2 speed)
    {
        role.roleBase.StopJumpBegin();
        netJumping = true;
        // The role snaps to the given position and takes both speed components. The netJumping
        // branch of MyFixedUpdate then simulates until landing.
        transform.position = VectorTool.SetY(VectorTool.SetX(transform.position, pos.x), pos.y);
        upSpeed = speed.y;
        this.speed = speed.x;
    }

    public Hashtable GetStatus()
    {
        // The same Hashtable instance is returned every time and is overwritten by the next call.
        status.Clear();
        status[K_upSpeed] = upSpeed;
        status[K_speed] = speed;
        status[K_blnJumping] = blnJumping;
        status[K_jumpEvent] = jumpEvent;
        jumpEvent = false;
        status[K_pos_X] = listPosXCatch;
        status[K_pos_Y] = listPosYCatch;
        listPosXCatch = new List<float>();
        listPosYCatch = new List<float>();
        return status;
    }

    public void SetStatus(Hashtable status)
    {
        // The jump flag and jump event are always applied. Speed and positions are applied only
        // outside a net jump.
        blnJumping = HashtableTool.GetVal<bool>(status, K_blnJumping);
        if (HashtableTool.GetVal<bool>(status, K_jumpEvent) && OnJump != null)
        {
            OnJump(this);
        }
        if (!netJumping)
        {
            // netJumpingWait is 1 after a net jump, so the next SetStatus clears the playback
            // lists, drops its data and counts down to 0.
            if (netJumpingWait > 0)
            {
                SetList(null, null);
                netJumpingWait--;
                return;
            }
            // In JUMP_FRAME mode, upSpeed is not taken from the status.
            if (!GamePara.JUMP_FRAME)
            {
                upSpeed = HashtableTool.GetVal<float>(status, K_upSpeed);
            }
            speed = HashtableTool.GetVal<float>(status, K_speed);
            // The new lists replace the old ones, and playback restarts at index 0.
            SetList(HashtableTool.ToList<float>(status[K_pos_X]), HashtableTool.ToList<float>(status[K_pos_Y]));
        }

    }

    void SetList(List<float> listPosX, List<float> listPosY)
    {
        this.listPosX = listPosX;
        this.listPosY = listPosY;
        listIndex = 0;
    }

    void Awake()
    {
        role = this.GetComponent<RoleController>();
    }

    void OnEnable()
    {
        if (CzfFixedUpdateManager.current != null)
        {
            // Any earlier task is stopped first, so re-enabling runs a single loop. If
            // CzfFixedUpdateManager.current is null, no loop starts.
            CzfFixedUpdateManager.current.StopTask(myTask);
            myTask = CzfFixedUpdateManager.current.StartTask(MyFixedTask(), this);
        }
    }

    IEnumerator MyFixedTask()
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            MyFixedUpdate();
        }
    }

    protected virtual void MyFixedUpdate()
    {
        // No movement happens until showEntra is true.
        if (!FightController.current.showEntra)
        {
            return;
        }
        float deltaTime = CzfFixedUpdateManager.deltaTime;
        // Landing tolerance. It grows with fall speed so a fast fall can't pass through the
        // surface in one step: upSpeed -20 with deltaTime 0.02 gives max(0.8, 0.3) = 0.8.
        float deltaLength = 0.3f;
        if (upSpeed < 0)
        {
            deltaLength = Mathf.Max(-upSpeed * deltaTime * 2, 0.3f);
        }

        Vector3 td = transform.position;
        now = role.team.CheckStage(td, deltaLength);
        // A dead role only falls under gravity until it is within deltaLength of the stage top,
        // then snaps onto it. It has no horizontal motion and no standRoles update.
        if (role.death)
        {
            if (td.y > now.myCollider.bounds.max.y)
            {
                if (Mathf.Abs(td.y - now.myCollider.bounds.max.y) > deltaLength)
                {
                    td += Vector3.up * upSpeed * deltaTime * role.status.GetMoveRate() * role.status.GetJumpRate();
                    float changeUpSpeed = role.jumpGravity * deltaTime;
                    upSpeed -= changeUpSpeed;
                    transform.position = td;
                }
                else
                {
                    transform.position = VectorTool.SetY(td, now.myCollider.bounds.max.y);
                }
            }
            else
            {
                transform.position = VectorTool.SetY(td, now.myCollider.bounds.max.y);
            }
            return;
        }

        if (netJumping)
        {
            SetList(null, null);
            netJumpingWait = 1;

            // Being held or frozen during a net jump zeroes vertical speed, recoil and knockback,
            // and skips this step.
            if (role.death || role.status.IsHold() || role.status.IsFrozen())
            {
                upSpeed = recoil = backSpeed = 0;
                return;
            }

            bool landed = false;
            if (upSpeed <= 0)
            {
                // On landing, the role snaps to the stage top and leaves netJumping. Because
                // landed is true, the same step continues into the normal update below.
                if (Mathf.Abs(td.y - now.myCollider.bounds.max.y) < deltaLength)
                {
                    netJumping = false;
                    td = VectorTool.SetY(td, now.myCollider.bounds.max.y);
                    blnJumping = false;
                    upSpeed = 0;
                    if (!now.standRoles.Contains(role))
                    {
                        now.standRoles.Add(role);
                    }
                    if (last != null && now != last)
                    {
                        last.standRoles.Remove(role);
                    }
                    jumpCD -= CzfFixedUpdateManager.deltaTime;
                    transform.position = td;
                    landed = true;
                }
            }

            if (!landed)
            {
                td = JumpLogic(td, deltaTime);

                if (jumpCD <= 0 || blnJumping)
                {
                    if (!speed.Equals(0f))
                    {
                        td = td + transform.right * speed * deltaTime;

                    }
                }

                // x is kept inside the down stage collider's x range, and y no lower than its top.
                if (td.x > role.team.down.myCollider.bounds.max.x)
                {
                    td = VectorTool.SetX(td, role.team.down.myCollider.bounds.max.x);
                }
                if (td.x < role.team.down.myCollider.bounds.min.x)
                {
                    td = VectorTool.SetX(td, role.team.down.myCollider.bounds.min.x);
                }
                if (td.y < role.team.down.myCollider.bounds.max.y)
                {
                    td = VectorTool.SetY(td, role.team.down.myCollider.bounds.max.y);
                }

                transform.position = td;
                last = now;

                return;
            }
        }

        if (netCodeType == 2)
        {
            MyFixedUpdate2();
        }
        else
        {
            MyFixedUpdate1(deltaLength);
        }

    }
    /// <summary>
    /// Plays one stored position per step. Once the list is used up, the role stays where it is
    /// until SetList supplies new lists.
    /// </summary>
    void MyFixedUpdate2()
    {
        if (listPosX != null && listPosX.Count > 0 && listIndex < listPosX.Count)
        {
            transform.position = new Vector2(listPosX[listIndex], listPosY[listIndex]);
            listIndex++;
        }
    }

    void MyFixedUpdate1(float deltaLength)
    {
        float deltaTime = CzfFixedUpdateManager.deltaTime;
        Vector3 td2 = transform.position;


        // The position is recorded before any early return, so every step adds exactly one sample.
        listPosXCatch.Add(td2.x);
        listPosYCatch.Add(td2.y);




        if (role.death || role.status.IsHold() || role.status.IsFrozen())
        {
            recoil = backSpeed = 0;
            return;
        }
        // ignoreTrans stops vertical motion and skips all movement for the step.
        if (ignoreTrans)
        {
            upSpeed = 0;
            return;
        }

        bool grounded = false;
        if (upSpeed <= 0)
        {
            // The role counts as grounded when it isn't rising and is within deltaLength of the
            // current stage top. jumpCD only counts down on grounded steps.
            if (Mathf.Abs(td2.y - now.myCollider.bounds.max.y) < deltaLength)
            {
                td2 = VectorTool.SetY(td2, now.myCollider.bounds.max.y);
                blnJumping = false;
                upSpeed = 0;

                if (!now.standRoles.Contains(role))
                {
                    now.standRoles.Add(role);
                }
                if (last != null && now != last)
                {
                    last.standRoles.Remove(role);
                }
                jumpCD -= CzfFixedUpdateManager.deltaTime;
                grounded = true;
            }
        }

        if (!grounded)
        {
            if (GamePara.JUMP_FRAME)
            {
                // In JUMP_FRAME mode a rising role doesn't move here. At most once per second it
                // pushes position and speeds to FrameSync and starts the jump-begin pose.
                if (upSpeed > 0)
                {
                    if (CzfFixedUpdateManager.time - lastNetJumpSendTime > 1)
                    {
                        CzfSingleton<FrameSync>.current.SetSyncFrameData(FightController.K_NET_JUMP_X, td2.x, role.aiIndex);
                        CzfSingleton<FrameSync>.current.SetSyncFrameData(FightController.K_NET_JUMP_Y, td2.y, role.aiIndex);
                        CzfSingleton<FrameSync>.current.SetSyncFrameData(FightController.K_NET_JUMP_UPSPEED_X, speed , role.aiIndex);
                        CzfSingleton<FrameSync>.current.SetSyncFrameData(FightController.K_NET_JUMP_UPSPEED_Y, upSpeed, role.aiIndex);
                        lastNetJumpSendTime = CzfFixedUpdateManager.time;
                        role.roleBase.StartJumpBegin();
                    }
                    
                    return;
                }
            }
            td2 = JumpLogic(td2, deltaTime);
        }

        if (backSpeed > 0)
        {
            // Knockback pushes teamL toward -x and the other team toward +x. It decays by friction
            // per second and cancels walking speed: backSpeed 5 with friction 10 lasts about 0.5
            // s.
            if (role.team == FightController.current.teamL)
            {
                td2 = td2 + Vector3.right * -backSpeed * deltaTime;
            }
            else
            {
                td2 = td2 + Vector3.right * backSpeed * deltaTime;
            }
            backSpeed -= friction * deltaTime;
            speed = 0;
        }


        if (recoil > 0)
        {
            speed = 0;
            td2 = td2 + transform.right * -recoil * deltaTime;
            // Recoil decays by GamePara.friction per second on the ground, and by a fifth of that
            // in the air.
            if (!blnJumping)
            {
                recoil -= deltaTime * GamePara.friction;
            }
            else
            {
                recoil -= deltaTime * GamePara.friction * 0.2f;
            }
        }

        // Walking is blocked after landing until jumpCD has run down, unless the role is airborne.
        if (jumpCD <= 0 || blnJumping)
        {
            if (!speed.Equals(0f))
            {
                td2 = td2 + transform.right * speed * deltaTime;

            }
        }

        if (td2.x > role.team.down.myCollider.bounds.max.x)
        {
            td2 = VectorTool.SetX(td2, role.team.down.myCollider.bounds.max.x);
        }
        if (td2.x < role.team.down.myCollider.bounds.min.x)
        {
            td2 = VectorTool.SetX(td2, role.team.down.myCollider.bounds.min.x);
        }
        if (td2.y < role.team.down.myCollider.bounds.max.y)
        {
            td2 = VectorTool.SetY(td2, role.team.down.myCollider.bounds.max.y);
        }

        transform.position = td2;
        last = now;
    }

    /// <summary>
    /// Time of the last FrameSync jump send, used to allow one send per second.
    /// </summary>
    float lastNetJumpSendTime;

    /// <summary>
    /// Takes the role off its last stage, marks it airborne and moves it by upSpeed scaled by the
    /// move and jump rates, then applies gravity. At the apex, upSpeed is held at 0 until stayTime
    /// reaches 0.1 s. The first step after that hang stamps startJumpTime. Every step falling more
    /// than 0.2 s later resets jumpCD from config, so the cooldown effectively counts from landing.
    /// </summary>
    Vector3 JumpLogic(Vector3 position, float deltaTime)
    {

        if (last != null)
        {
            last.standRoles.Remove(role);
        }
        blnJumping = true;

        position += Vector3.up * upSpeed * deltaTime * role.status.GetMoveRate() * role.status.GetJumpRate();
        float changeUpSpeed = role.jumpGravity * deltaTime;
        // This branch runs when upSpeed would cross zero this step. It also catches a role walking
        // off a ledge with upSpeed 0, so that role hangs for 0.1 s too.
        if (upSpeed >= 0 && upSpeed - changeUpSpeed < 0)
        {
            //由升转降 调整判断
            stayTime += deltaTime;
            if (stayTime >= 0.1f)
            {
                upSpeed -= changeUpSpeed;
            }
            else
            {
                upSpeed = 0;
            }
        }
        else
        {
            upSpeed -= changeUpSpeed;
            if (stayTime > 0)
            {
                startJumpTime = CzfFixedUpdateManager.time;
                stayTime = 0;
            }
            if (upSpeed < 0 && CzfFixedUpdateManager.time - startJumpTime > 0.2f)
            {
                jumpCD = HashtableTool.GetVal<float>(GamePara.gameConfig, "jumpcd");
            }
        }
        return position;
    }


    /// <summary>
    /// The number of SetStatus calls to skip after a net jump. It is set to 1 on every net-jump
    /// step.
    /// </summary>
    int netJumpingWait;


}
