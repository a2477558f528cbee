/*
 * Moves a pooled arrow from launch to destruction. Init places it under the fight controller,
 * picks a collision layer by team and subscribes ArrowTrigger to OnTrigger. MyStart then creates
 * the fly effect and trail, and MyStart2 works out the launch direction and starts FlyTask.
 * FlyTask moves the arrow each fixed tick through OnFly or the gravity step Fly0, and splits long
 * moves into shorter collision checks. Hits on opposing harmable objects deal damage and use up
 * penetration; hits on enemy arrows trade sharp against durable. Flight ends in Boom or
 * DestoryTask, both reaching MyDestroy, and penetration, harm, durable and sharp are written back
 * into info as hits accumulate.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Time = UnityEngine.Time;

/// <summary>
/// 箭矢飞行脚本
/// </summary>
public class SkillArrow : SkillCreated {

    /// <summary>
    /// 飞行方法
    /// </summary>
    CzfFun<SkillArrow, float, float> _OnFly;
    /// <summary>
    /// 箭矢飞行方法
    /// </summary>
    //改轨迹时，不使用默认使用飞行方式，使用留出的OnFly方法
    public CzfFun<SkillArrow, float, float> OnFly
    {
        get
        {
            return _OnFly;
        }

        set
        {
            // A delegate that combines more than one method is rejected, so at most one trajectory
            // override is attached; assigning null makes FlyTask fall back to Fly0.
            if (value != null && value.GetInvocationList().Length > 1)
            {
                throw new Exception("箭矢上重复绑定改变轨迹效果!!!" + this.name);
            }
            _OnFly = value;
        }
    }
    /// <summary>
    /// 箭矢爆炸回调
    /// </summary>
    public CzfEvent OnBoom;
    /// <summary>
    /// 箭矢被克制回调
    /// OnHitDiff(this);
    /// </summary>
    public CzfEvent<SkillArrow> OnHitDiff;
    /// <summary>
    /// 箭矢撞击回调
    /// </summary>
    public CzfEvent<SkillArrow> OnHitHarmAble;

    /// <summary>
    /// 拖尾效果父节点
    /// </summary>
    public Transform trailParent;

    /// <summary>
    /// 目标坐标
    /// </summary>
    [HideInInspector]
    public Vector2 target;

    /// <summary>
    /// 同一组的箭矢
    /// </summary>
    [HideInInspector]
    public List<SkillArrow> arrowsGroup = null;

    /// <summary>
    /// When true, hits on harmable objects skip PenetrationDiff, so such hits neither stop the
    /// arrow nor reduce its harm.
    /// </summary>
    [HideInInspector]
    public bool pierce;
    /// <summary>
    /// 箭矢飞行方式
    /// </summary>
    [HideInInspector]
    public bool lineFly;

    /// <summary>
    /// 箭矢碰撞体
    /// </summary>
    protected Collider2D[] colliders;

    /// <summary>
    /// 箭矢拖尾
    /// </summary>
    TrailRenderer[] trails;

    /// <summary>
    /// Created in MyStart only while this is null; MyDestroy detaches it and sets it back to null,
    /// so the next launch creates a fresh trail.
    /// </summary>
    [NonSerialized]
    public GameObject trail;

    /// <summary>
    /// 飞行粒子
    /// </summary>
    protected FightEffect flyEffect;

    /// <summary>
    /// 是否能继续穿透对方英雄
    /// </summary>
    [NonSerialized]
    public bool canPierceRole = false;

    /// <summary>
    /// 发射时的初始位置
    /// </summary>
    [HideInInspector]
    public Vector2 pos0;
    /// <summary>
    /// 初始速度向量
    /// </summary>
    [HideInInspector]
    public Vector2 speed0;
    /// <summary>
    /// 当前速度向量
    /// </summary>
    [HideInInspector]
    public Vector2 nowSpeed;
    /// <summary>
    /// 总时间
    /// </summary>
    [HideInInspector]
    public float totalTime;
    /// <summary>
    /// 总飞行时间（碎片化影响、暂停时逻辑核实收该数据）
    /// </summary>
    [HideInInspector]
    public float totalFlyTime;
    /// <summary>
    /// 飞行任务
    /// </summary>
    protected CzfCoroutine flyTask;
    /// <summary>
    /// 箭矢飞行长度
    /// </summary>
    [HideInInspector]
    public float len = 0;

    /// <summary>
    /// 初始化箭矢
    /// </summary>
    /// <param name="role">箭矢所属角色</param>
    /// <param name="pos">箭矢发射位置</param>
    /// <param name="target">箭矢目标点</param>
    public virtual void Init(RoleController role,  Vector3 pos, Vector2 target)
    {
        // owner is assigned even when role is null, but team is only overwritten for a non-null
        // role, so a null role keeps the previous team.
        owner = role;
        if (role != null) team = role.team;
        this.target = target;
        if (role != null)
        {
            // Arrows of teamL go on the LeftArrow layer and all others on RightArrow, so physics
            // layer rules can separate the two sides.
            if (role.team == FightController.current.teamL)
            {
                this.transform.SetLayer(LayerMask.NameToLayer("LeftArrow"));
            }
            else
            {
                this.transform.SetLayer(LayerMask.NameToLayer("RightArrow"));
            }
        }
        this.transform.SetParent(FightController.current.transform);
        this.transform.position = pos;
        this.transform.localScale=Vector3.one*(float)info.GetVal<float>("scalingfactory");
        // Registers with the owner; DestoryTask and MyDestroy remove it again.
        if (owner != null) owner.arrows.Add(this);
        //绑定碰撞回调
        OnTrigger -= ArrowTrigger;
        OnTrigger += ArrowTrigger;
    }

    /// <summary>
    /// 箭矢撞到了
    /// 根据配置处置箭矢伤害
    /// </summary>
    /// <param name="collider"></param>
    void ArrowTrigger(MyCollider2D collider)
    {
        if (collider.ignoreArrow) return;//排除箭矢碰撞
        SkillCreated scParent = collider.GetComponentInParent<SkillCreated>();
        // An arrow whose tag lacks "ANIS" ignores contact with any skill object tagged "AIS", with
        // no damage and no arrow-versus-arrow exchange.
        if (!info.GetVal<string>("tag").Contains("ANIS") && scParent != null && scParent.info.GetVal<string>("tag").Contains("AIS"))
        {
            //不是范围性伤害的箭矢不能穿越别的箭矢
            return;
        }
        HarmAble harmable = collider.GetComponent<HarmAble>();
        //if vs role and servant
        if (harmable != null && harmable.GetTeam() != owner.team)
        {
            // Only harmable objects of a team other than the owner's take damage; OnHitHarmAble
            // fires before damage is applied.
            if (OnHitHarmAble != null) OnHitHarmAble(this);
            string hitsound = info.GetVal<string>("hitsound");
            if (!StringTool.IsNullOrEmpty(hitsound)) ZSoundTool.instance.PlaySound(hitsound, ZSoundTool.SoundType.fight);
            float hardness = 10f;
            string attackEffectName = info.GetVal<string>("hiteffect");//按对方状态设置，在对角色特效不一样
            float harm;
            string wearEffectName = null;//添加
            Vector3 wearPosition = Vector3.zero;//添加
            Quaternion wearRotation = Quaternion.identity;//添加
            Transform wearParent = null;//添加
            if (harmable.owner is RoleController)
            {
                // Against a role, harm is the configured harm times the owner's harm rate, and
                // hardness is 0 with canPierceRole or 9999 otherwise, so PenetrationDiff normally
                // booms the arrow on a role.
                harm = (float)info.GetVal<float>("harm") * owner.status.GetHarmRate();
                hardness = canPierceRole ? 0 : 9999;
                RoleController role = (RoleController)harmable.owner;
                wearEffectName = attackEffectName;
                wearPosition = role.effectParent.position;
                wearRotation = role.effectParent.rotation;
                wearParent = role.effectParent;
            }
            else if(harmable.owner is SkillServant)
            {
                SkillServant servant = (SkillServant)harmable.owner;
                hardness = servant.info.GetVal<float>("hardness");
                // Servants of type 2 take "harmwall" damage and show a fixed effect at the arrow
                // with no rotation; other servants take "harm" and the effect follows the arrow's
                // rotation.
                if (servant.type != 2)
                {
                    harm = (float)info.GetVal<float>("harm") * owner.status.GetHarmRate();
                    wearEffectName = attackEffectName;
                    wearPosition = this.transform.position;
                    wearRotation = this.transform.rotation;
                    wearParent = FightController.current.transform;
                }
                else//添加判断排除草
                {
                    harm = (float)info.GetVal<float>("harmwall") * owner.status.GetHarmRate();
                    wearEffectName = "00_sj_fx";
                    wearPosition = this.transform.position;
                    wearRotation = Quaternion.identity;
                    wearParent = FightController.current.transform;
                    if (name == "JS_80003")//满月箭对墙不爆特效（美术要求）
                    {
                        wearEffectName = string.Empty;
                    }
                }
            }
            else
            {
                // Any other owner type is treated as a configuration error and throws with the
                // collider's hierarchy path.
                throw new Exception("不知道命中了啥:" + collider.transform.GetPath());
            }
            harmable.Harm(harm, this);
            // Damage is applied before the effect; an empty effect name skips the effect only.
            if (!StringTool.IsNullOrEmpty(wearEffectName))//添加
            {
                EffectManager.current.CreateEffect(wearEffectName, wearPosition, wearRotation, wearParent, true);
            }

            //处理穿透，其实范围伤害不穿
            if (!pierce)
            {
                // PenetrationDiff either booms the arrow or stores reduced penetration and harm
                // for the next hit.
                PenetrationDiff(hardness, harmable.owner);
            }
        }
        //if vs arrow
        //只与不一条线的相撞
        SkillArrow arrow = collider.GetComponent<SkillArrow>();
        // Arrow clashes happen only between opposing teams and arrows from different groups.
        if (arrow != null && arrow.GetTeam() != this.GetTeam() && arrow.arrowsGroup!=this.arrowsGroup)
        {
            // The other arrow's sharp drops by this arrow's durable, floored at 0, while HitDiff
            // uses the sharp from before the drop. Example: durable 5 against sharp 8 leaves the
            // other at sharp 3, and this arrow's durable becomes -3, so it is countered and
            // destroyed.
            float sharpBefor =arrow.info.GetVal<float>("sharp");
            float sharpGive = (float)this.info.GetVal<float>("durable");
            arrow.info["sharp"] = Math.Max(0, sharpBefor - sharpGive);
            // Countered arrows play the other arrow's hitothersound; otherwise this arrow survives
            // with reduced durable and is pushed.
            if (this.HitDiff(sharpBefor))
            {
                //克制被克制
                string hitothersound = arrow.info.GetVal<string>("hitothersound");
                if (!StringTool.IsNullOrEmpty(hitothersound)) ZSoundTool.instance.PlaySound(hitothersound, ZSoundTool.SoundType.fight);
            }
            else
            {
                //击飞对方
                float weight = (float)this.info.GetVal<float>("weight");
                // The weight check avoids dividing by zero or a negative weight. Example: other
                // nowSpeed (-10,0), speedrate 10, weight 2; this weight 4, speedrate 10 adds
                // (-10,0)*10*2/4/10 = (-5,0) to nowSpeed, which Fly0 keeps using.
                if (weight > 0)
                {
                    this.nowSpeed += (arrow.nowSpeed *
                        (float)arrow.info.GetVal<float>("speedrate") *
                        (float)arrow.info.GetVal<float>("weight")
                        / weight
                        / (float)info.GetVal<float>("speedrate"));
                }
            }
        }
    }

    /// <summary>
    /// 技能开始
    /// Start
    /// </summary>
    /// <param name="role"></param>
    public override void MyStart(RoleController role)
    {
        // Default launch recomputes the direction toward target.
        MyStart(role, true);
    }

    /// <summary>
    /// 重用设定（箭矢）
    /// </summary>
    public void MyStart(RoleController role, bool resetVer)
    {
        base.MyStart(role);
        // Flight length restarts at zero for every launch, because pooled arrows carry len from
        // their last use.
        len = 0;
        // The team's OnArrowStart callback runs before effects and flight setup, so it can still
        // change this arrow.
        if (role != null && role.team != null && role.team.OnArrowStart != null)
        {
            //回调
            role.team.OnArrowStart(this);
        }
        string flyeffect = info.GetVal<string>("flyeffect");
        if (!StringTool.IsNullOrEmpty(flyeffect))
        {
            flyEffect = EffectManager.current.CreateEffect(flyeffect, effectParent.position, effectParent.rotation, effectParent, false);
        }
        string flysound = info.GetVal<string>("flysound");
        if (!StringTool.IsNullOrEmpty(flysound)) ZSoundTool.instance.PlaySound(flysound, ZSoundTool.SoundType.fight);
        // A trail already held is reused; trailParent falls back to the arrow's own transform.
        if (this.trail == null)
        {
            string trail = info.GetVal<string>("trail");
            if (!StringTool.IsNullOrEmpty(trail))
            {
                if (this.trailParent == null)
                {
                    this.trailParent = transform;
                }
                this.trail = EffectManager.current.CreateTrail(trail, trailParent.position, trailParent.rotation, trailParent);
            }
        }
        MyStart2(resetVer);
    }
    /// <summary>
    /// 重用设定（箭矢）
    /// </summary>
    public void MyStart2(bool resetVer = true)
    {
        // Both timers restart so arrowLife and scaled flight time count from this launch.
        totalFlyTime = totalTime = 0f;
        // Colliders and trail renderers are looked up once and cached; every launch re-enables the
        // colliders that DestoryTask disables.
        if (colliders == null) colliders = GetComponentsInChildren<Collider2D>();
        if (trails == null) trails = GetComponentsInChildren<TrailRenderer>();
        foreach(Collider2D c in colliders)
        {
            c.enabled = true;
        }
        //设置速度
        float d2t = (target - (Vector2)transform.position).sqrMagnitude;
        float moveangle;
        Vector3 dir;
        // Without resetVer the arrow keeps its current facing, and target becomes a point 100
        // units ahead along transform.right.
        if (!resetVer)
        {
            dir = transform.right;
            target = transform.position + dir * 100;
        }
        else if (d2t <= 100)
        {
            //线性飞行
            moveangle = GamePara.LineVelocity(target, (Vector2)transform.position);
            // The line angle is mirrored per side: teamL negates it; others add 180 and wrap into
            // (-180,180], e.g. 30 becomes 210 and then -150.
            if (team == FightController.current.teamL)
            {
                moveangle = -moveangle;
            }
            else
            {
                moveangle = 180 + moveangle;
                if (moveangle > 180)
                {
                    moveangle -= 360;
                }
            }
            // The launch direction is the owner's right vector rotated by moveangle, about forward
            // for teamL and back for the other side.
            Vector3 right = owner.transform.right;
            if (owner.team == FightController.current.teamL)
            {
                dir = right.Rotate(moveangle, Vector3.forward);
            }
            else
            {
                dir = right.Rotate(moveangle, Vector3.back);
            }
        }
        else
        {
            //抛物线飞行
            bool guide = true;
            // An affix with id CZ_0002 turns off the aimed parabola and uses the same line angle
            // as short shots.
            foreach (var a in allAffix)
            {
                if (a.info.GetVal<string>("id") == "CZ_0002")
                {
                    guide = false;
                    break;
                }
            }
            if (guide)
            {
                // The parabolic angle comes from GamePara using the owner, target and current
                // position.
                moveangle = GamePara.ParabolicInitialVelocity(owner, target, (Vector2)transform.position);
            }
            else
            {
                moveangle = GamePara.LineVelocity(target, (Vector2)transform.position);
                if (team == FightController.current.teamL)
                {
                    moveangle = -moveangle;
                }
                else
                {
                    moveangle = 180 + moveangle;
                    if (moveangle > 180)
                    {
                        moveangle -= 360;
                    }
                }
            }
            Vector3 right = owner.transform.right;
            if (owner.team == FightController.current.teamL)
            {
                dir = right.Rotate(moveangle, Vector3.forward);
            }
            else
            {
                dir = right.Rotate(moveangle, Vector3.back);
            }
        }
        // Launch speed is the direction scaled by the shared GamePara.arrowSpeed; per-arrow
        // speedrate is applied later in FlyTask.
        Vector2 speed = dir * (float)GamePara.arrowSpeed;
        this.nowSpeed = speed;
        // The Z rotation is set from the angle between world right and the velocity, so the model
        // points along its launch direction.
        transform.rotation = Quaternion.identity.SetZ(-(Vector3.right.GetAngle((Vector3)nowSpeed)));
        // Any running flight is stopped first so a reused arrow never runs two FlyTask coroutines.
        this.StopCzfTask(flyTask);
        flyTask = this.StartCzfTask(FlyTask(speed));
    }

    /// <summary>
    /// 箭矢重新飞行
    /// </summary>
    public void ReFly(Vector2 speed)
    {
        // ReFly restarts the flight from the current position with the given speed, without
        // recomputing a direction or resetting len.
        totalFlyTime = totalTime = 0f;
        this.StopCzfTask(flyTask);
        flyTask = this.StartCzfTask(FlyTask(speed));
    }

    /// <summary>
    /// 箭矢飞行暂停
    /// </summary>
    public void StopFly()
    {
        // StopFly only halts movement; the arrow stays alive and its timers and len are kept.
        if (flyTask != null)
        {
            this.StopCzfTask(flyTask);
        }
    }

    /// <summary>
    /// 箭矢飞行任务
    /// </summary>
    public virtual IEnumerator FlyTask(Vector2 speed)
    {
        // pos0 and speed0 record where and how this flight began; nowSpeed then changes each tick.
        this.pos0 = transform.position;
        this.speed0 = nowSpeed = speed;
        // The trail is switched on only after the first fixed tick, once the arrow has been placed
        // at its launch position.
        yield return CzfFixedUpdateManager.wait;
        SetTrail(true);
        float maxLen = (float)info.GetVal<float>("len");
        float maxPerLen = 1.5f;
        // The loop ends when arrowLife runs out, when len reaches the configured maximum, or when
        // a boom-capable arrow comes within 1 unit of target; all three exits lead to Boom.
        while (totalTime < GamePara.arrowLife)
        {
            yield return CzfFixedUpdateManager.wait;
            // Frozen ticks add no time and no movement, so freezing also pauses the life timer.
            if (status.IsFrozen()) continue;
            if (info.GetVal<float>("speedrate").Equals(0))
            {
                throw new Exception("箭矢飞行速度为0:" + this.name);
            }
            // Movement time is scaled by speedrate/10 and the move rate: speedrate 10 at move rate
            // 1 moves at normal pace, speedrate 20 covers twice the distance per tick. totalTime
            // uses the unscaled step.
            float deltaTime = CzfFixedUpdateManager.deltaTime * (info.GetVal<float>("speedrate") / 10f) * status.GetMoveRate();
            totalTime += CzfFixedUpdateManager.deltaTime;
            totalFlyTime += deltaTime;
            // This local shadows the pos0 field and holds the position before this tick's move.
            Vector3 pos0 = transform.position;
            //判断有没有飞行方式重写
            float perLen;
            // An OnFly override replaces Fly0 entirely and must move the arrow itself and return
            // the distance moved.
            if (OnFly != null)
            {
                perLen = OnFly(this, deltaTime);
            }
            else
            {
                perLen = Fly0(this, deltaTime);
            }
            //分段检测
            if (maxPerLen < perLen)
            {
                Vector3 end = this.transform.position;
                Vector3 normal = (end - pos0).normalized*maxPerLen;
                float len0 = 0;
                transform.position = pos0;
                while (len0 < perLen)
                {
                    len0 += maxPerLen;
                    transform.position = len0 < perLen ? transform.position + normal : end;
                    MyPhysic2D.current.CheckCollider(myCollider);
                    myCollider.PhysicTriggerOnce(true);
                }
            }
            // len adds up the distance moved each tick, compared with the configured "len".
            len += perLen;
            //飞行最大长度限制
            if (len >= maxLen)
            {
                break;
            }
            //飞行方式，计算飞行距离是否与预计飞行距离一样，一样则爆炸
            if (info.GetVal<int>("canboom") == 1){
                // Only arrows with canboom 1 stop near target; others fly on until life or length
                // runs out.
                if (((Vector2)transform.position - target).magnitude < 1)
                {
                    break;
                }
            }
        }
        // Boom does nothing if the arrow was already marked destroyed during flight.
        Boom();
    }
    /// <summary>
    /// 基于重力的单位时间移动量（抛物线）用于飞行过程
    /// </summary>
    public static float Fly0(SkillArrow arrow, float deltaTime)
    {
        //速度=速度+重力加速度速度*每帧时间
        arrow.nowSpeed = arrow.nowSpeed + Vector2.down * GamePara.gravity * deltaTime;
        //v=s/t=0.1m/每0.01秒
        Vector3 speedShow = arrow.nowSpeed*deltaTime;
        // The arrow faces along this tick's displacement; the returned length feeds len and the
        // sub-step check in FlyTask.
        arrow.transform.right = speedShow;
        arrow.transform.position += speedShow;
        return speedShow.magnitude;
    }

    /// <summary>
    /// 相互碰撞的相克逻辑
    /// 重写
    /// 只箭矢对箭矢时起作用
    /// 是否被克制，true:被克制，false：克制
    /// </summary>
    /// <param name="sharp"></param>
    /// <returns></returns>
    public bool HitDiff(float sharp)
    {
        // The incoming sharp is subtracted from durable. At zero or below, OnHitDiff fires and
        // DestoryTask starts without storing durable; otherwise the remainder is written back for
        // later clashes.
        float durable = info.GetVal<float>("durable");
        durable -= sharp;
        if (durable <= 0)
        {
            if (OnHitDiff != null) OnHitDiff(this);
            this.StartCzfTask(DestoryTask());
            return true;
        }
        else
        {
            info["durable"] = durable;
            return false;
        }
    }

    /// <summary>
    /// 箭矢刃度削减
    /// </summary>
    public void HitSharp(float diff)
    {
        // Sharp is reduced and floored at 0, never negative.
        float sharp = info.GetVal<float>("sharp");
        sharp -= diff;
        if (sharp <= 0)
        {
            sharp = 0;
        }
        info["sharp"] = sharp;
    }

    /// <summary>
    /// 控制拖尾
    /// </summary>
    public void SetTrail(bool enable)
    {
        // Local position and scale are reset each time so the trail sits exactly on its parent.
        if (trail != null)
        {
            trail.SetActive(enable);
            trail.transform.localPosition = Vector3.zero;
            trail.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 箭矢被阻止飞行表现:子弹爆了
    /// </summary>
    protected virtual IEnumerator DestoryTask()
    {
        //增加可配置：被克制后的命中后的表现
        string hitdestoryeffect = info.GetVal<string>("hitdestoryeffect");
        // With a configured hitdestoryeffect the arrow is destroyed at once with that effect,
        // skipping the tumble below.
        if (!StringTool.IsNullOrEmpty(hitdestoryeffect))
        {
            EffectManager.current.CreateEffect(hitdestoryeffect,transform.position,Quaternion.identity,FightController.current.transform, true);
            MyDestroy(owner, true);
            yield break;
        }
        //播放箭矢受损动画
        isDestory = true;
        if (owner != null) owner.arrows.Remove(this);
        SetTrail(false);
        if (flyEffect != null)
        {
            flyEffect.MyStop();
            flyEffect = null;
        }
        this.StopCzfTask(flyTask);
        // A temporary pivot at the collider bounds centre takes the arrow as a child, keeping
        // world pose, so the tumble spins around the arrow's middle.
        GameObject go = new GameObject();
        go.transform.position = (myCollider.coll.bounds.max+ myCollider.coll.bounds.min)/2f;
        this.transform.SetParent(go.transform, true);
        foreach (Collider2D c in colliders)
        {
            // Colliders are disabled so the falling arrow hits nothing more.
            c.enabled = false;
        }
        FightEffect[] effects = this.gameObject.GetComponentsInChildren<FightEffect>();
        foreach(FightEffect fe in effects)
        {
            fe.MyStop();
        }
        // Spin per tick is 1300 × random 0.5–1.1 × deltaTime; with deltaTime 0.02 that is 13–28.6
        // degrees, turning the same way as the random sideways push.
        float rSpeed = 1300f * UnityEngine.Random.Range(0.5f, 1.1f) * CzfFixedUpdateManager.deltaTime;
        // The tumble lasts 5 seconds of fixed-step time, falling under gravity scaled tenfold.
        float time = 5;
        Vector3 speed = new Vector3(UnityEngine.Random.Range(-1f, 1f),
            UnityEngine.Random.Range(-1f, 1f),
            0) * 15;
        if (speed.x < 0)
        {
            rSpeed = -rSpeed;
        }
        while (time > 0)
        {
            yield return CzfFixedUpdateManager.wait;
            time -= CzfFixedUpdateManager.deltaTime;
            go.transform.Rotate(0, 0, rSpeed, Space.Self);
            speed += Vector3.down * GamePara.gravity * CzfFixedUpdateManager.deltaTime * 10;
            go.transform.Translate(speed * CzfFixedUpdateManager.deltaTime, Space.World);
        }
        // The arrow is unparented before the pivot is destroyed so it is not destroyed along with
        // it.
        this.transform.SetParent(null, true);
        Destroy(go);
        //child out
        MyDestroy(owner, false);
    }
    /// <summary>
    /// 爆炸结算
    /// </summary>
    /// <param name="fromTarget"></param>
    protected virtual void Boom(MonoBehaviour fromTarget = null)
    {
        if (isDestory) return;
        // OnBoom fires only for arrows configured with canboom 1.
        if (info.GetVal<int>("canboom") == 1 && OnBoom != null) OnBoom();
        // Piercing is reset so a pooled arrow starts its next use unable to pierce roles.
        canPierceRole = false;
        MyDestroy(owner);
    }

    /// <summary>
    /// 技能功能销毁
    /// 飞行清理
    /// </summary>
    public override void MyDestroy(RoleController fromRole, bool checkDestory = true)
    {
        base.MyDestroy(fromRole, checkDestory);
        // The arrow also leaves the owner's arrow list when destroyed without DestoryTask.
        if (owner != null) owner.arrows.Remove(this);
        //增加可配置：销毁后事件
        string destoryeffect = info.GetVal<string>("destoryeffect");
        if (!StringTool.IsNullOrEmpty(destoryeffect))
        {
            EffectManager.current.CreateEffect(destoryeffect, transform.position, transform.rotation, FightController.current.transform, true);
        }
        //停止飞行粒子产生
        if (flyEffect != null)
        {
            flyEffect.MyStop();
            flyEffect = null;
        }
        if (this.trail != null)
        {
            // The trail moves to the fight controller, keeping world pose, and its cleanup
            // coroutine runs there. This way it outlives the arrow, which the pool deactivates,
            // and a coroutine stops on an inactive object.
            this.trail.transform.SetParent(FightController.current.transform, true);
            FightController.current.StartCoroutine(TrailDestory(this.trail));
            this.trail = null;
        }
    }
    /// <summary>
    /// Waits 0.15 s so the trail can fade, hides it, waits for the end of frame, then hands it back
    /// to EffectManager.
    /// </summary>
    IEnumerator TrailDestory(GameObject trail)
    {
        //让它有一个渐变过程
        yield return new UnityEngine.WaitForSeconds(.15f);
        trail.gameObject.SetActive(false);
        yield return new UnityEngine.WaitForEndOfFrame();
        EffectManager.current.TrailDestory(trail);
    }

    /// <summary>
    /// 穿透递减
    /// (不包括穿透篱笆/墙)
    /// </summary>
    /// <param name="hardness"></param>
    public void PenetrationDiff(float hardness, MonoBehaviour fromTarget)
    {
        // Penetration drops by the target's hardness; at zero or below the arrow booms. Example:
        // penetration 25 against hardness 10 leaves 15.
        float penetartionLimit = info.GetVal<float>("penetration");
        penetartionLimit -= hardness;
        if (penetartionLimit <= 0)
        {
            Boom(fromTarget);
        }
        else
        {

            // A surviving arrow keeps reduced penetration and harm for its next hit. Example: harm
            // 100 with harmdiff 0.8 becomes 80; a zero harmdiff throws instead of wiping the
            // damage.
            info["penetration"] = penetartionLimit;
            //伤害递减
            float harmdiff = this.info.GetVal<float>("harmdiff");
            if (harmdiff.Equals(0))
            {
                throw new Exception("伤害递减为0:" + info.ToJson());
            }
            info["harm"] = (float)info.GetVal<float>("harm")*harmdiff;
        }
    }
}
