/*
 * Drives one fighter in a battle. LoadFormation reads the role's template, skill list and hit
 * points. MyStart reads the info, formation and hpSlider that LoadFormation sets, then adds the
 * transform, status, mage and attack-back components and wires the health events. A fixed-step
 * task ticks skill cooldowns, applies freezing to movement and shows or hides the blind mask for
 * the local player's role. Attack checks locks, cooldowns, energy and anger, starts cooldowns and
 * records the attack for FrameSync; only the overload called with net set spends energy and uses
 * the skill. Death runs RoleDie, RoleDie2, DieTask and then either ReLiveTask or destruction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoleController : CzfMonoBehaviour
{
    public event CzfEvent<float, MonoBehaviour> OnHarm;
    public event CzfEvent<float> OnDiffHp;
    public event CzfEvent OnMyStart;
    public CzfEvent<SkillCreated> OnSCStart;
    public event CzfEvent<RoleController, RoleController> OnDie;
    public CzfEvent<float, HarmAble> OnHitHarm;
    public event CzfEvent<Vector2> OnAim;
    public CzfEvent<Skill, Vector2> OnAttack;
    public CzfEvent<SkillArrow> OnAttackArrow;
    public CzfEvent OnAttackSkill;
    public bool showArrow = true;
    public int roleId;
    public HarmAble harmAble;
    public Transform harmNumPos;
    public Transform rHandPos;
    public Transform bowPos;
    public Transform arrowPos;
    public Transform buffParent;
    public Transform effectParent;
    [NonSerialized]
    public int lv;
    [NonSerialized]
    public UserFormation formationData;
    [NonSerialized]
    public SkillArrow lastArrow;
    [NonSerialized]
    public List<SkillArrow> arrows = new List<SkillArrow>();
    [NonSerialized]
    public string accountName;
    [NonSerialized]
    public float angle;
    [NonSerialized]
    public float power;
    [NonSerialized]
    public int moveType;
    [NonSerialized]
    public bool attackLock;
    [NonSerialized]
    public bool attackLock2;
    public Team team;
    [NonSerialized]
    public List<SkillInfo> skills;
    [NonSerialized]
    public Vector2 lastTarget;
    [NonSerialized]
    public bool lastAutoTarget;
    [NonSerialized]
    public Vector2 lastArrowPos;
    /// <summary>
    /// Spent by attacks. MyStart sets it to 5, and Attack refuses any skill whose cost exceeds it.
    /// </summary>
    [NonSerialized]
    public float energy;
    public float anger;
    [NonSerialized]
    public bool angerLock;
    [NonSerialized]
    public int bigSkillId;
    [NonSerialized]
    public RoleStatus status;
    [NonSerialized]
    public RoleTransform roleTrans;
    [NonSerialized]
    public bool left;
    [NonSerialized]
    public RoleMage roleMage;
    /// <summary>
    /// FrameSync stores this role's attack data under this index, and ReLive copies it to the
    /// replacement role.
    /// </summary>
    [NonSerialized]
    public int aiIndex;
    [NonSerialized]
    public bool isAI;
    [NonSerialized]
    public bool death;
    [NonSerialized]
    public float deathTime;
    [NonSerialized]
    public Hashtable formation;
    [NonSerialized]
    public int attackSkill;
    /// <summary>
    /// Id sent with UserDie to the fight server in RoleDie; it starts at -99.
    /// </summary>
    [NonSerialized]
    public int id = -99;
    [NonSerialized]
    public Hashtable info;
    [NonSerialized]
    public float moveSpeed;
    [NonSerialized]
    public float jumpCD;
    public float jumpGravity;
    [NonSerialized]
    public float jumpDownRate;
    [NonSerialized]
    public float jumpSpeed;
    [NonSerialized]
    public float energyAddSpeed;
    [NonSerialized]
    public float energyMax;
    /// <summary>
    /// Per-skill entries keyed by skill id, filled by LoadUserMarge and read by GetSkillLv.
    /// </summary>
    [NonSerialized]
    public Dictionary<int, Hashtable> userMarges = new Dictionary<int, Hashtable>();
    [NonSerialized]
    public MyCollider2D myCollider;
    [NonSerialized]
    public HpSlider hpSlider;
    [NonSerialized]
    public NameShow nameShow;
    [NonSerialized]
    public AttackBack attackBack;
    [NonSerialized]
    public RoleBase roleBase;
    AudioSource walkSound;
    /// <summary>
    /// Hands out a running number per prefab id: it returns the count stored in serventIds and
    /// stores that count plus one, so repeated calls with the same key give consecutive numbers.
    /// </summary>
    public int GetIds(string perfabId)
    {
        int currIndex = HashtableTool.GetVal<int>(serventIds, perfabId);
        serventIds[perfabId] = currIndex + 1;
        return currIndex;
    }
    Hashtable serventIds = new Hashtable();
    /// <summary>
    /// Closer returned by BeginDarkMask. It is non-null while the dark mask is open, so the mask is
    /// opened once and closed once.
    /// </summary>
    Action CloseBlindAction;
    /// <summary>
    /// Wall-clock time of the last accepted attack3 skill, which Attack uses to allow at most one
    /// per second.
    /// </summary>
    DateTime lastBigSkillTime;
    /// <summary>
    /// Runs MyFixedUpdate once per fixed step for as long as the task lives.
    /// </summary>
    IEnumerator MyFixedTask()
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            MyFixedUpdate();
        }
    }
    /// <summary>
    /// Model ids whose cooldown Attack started locally but whose net overload of Attack has not yet
    /// run. MyFixedUpdate cancels such a cooldown once it is more than a second old.
    /// </summary>
    HashSet<int> perSkillCD = new HashSet<int>();
    void MyFixedUpdate()
    {
        if (roleBase != null)
        {
            // Cooldowns are ticked only on the machine that controls this role.
            if (FightController.current.CheckMyControl(this))
            {
                // Cooldown time per step scales with the status cooldown rate. Once startCountdown
                // reaches fightCdTime, it is further multiplied by fightCdRate.
                float frameTime = CzfFixedUpdateManager.deltaTime * status.GetskillCdsRate();
                if (FightController.current.startCountdown >= GamePara.fightCdTime)
                {
                    frameTime *= GamePara.fightCdRate;
                }
                // The keys are copied first because writing to the dictionary while enumerating
                // its Keys would throw.
                List<int> keys = new List<int>(status.skillCds.Keys);
                foreach (int key in keys)
                {
                    float skillCd = status.skillCds[key] - frameTime;
                    // Floors at zero: a remaining 0.3 with a step of 0.5 gives -0.2, which is
                    // stored as 0.
                    skillCd = FloatTool.Clamp(skillCd, 0, skillCd);
                    status.skillCds[key] = skillCd;
                }
                for (int i = 0; i < skills.Count; i++)
                {
                    int skillId = skills[i].id;
                    float skillCd;
                    if (status.skillCds.TryGetValue(skillId, out skillCd))
                    {
                        // span is the time already elapsed on the cooldown; cd 5 with 3.5 left
                        // gives 1.5.
                        float span = skills[i].cd - skillCd;
                        // A running cooldown more than one second old whose model id is still in
                        // perSkillCD is cancelled. The entry is zeroed, reported as finished and
                        // removed from the set.
                        if (skillCd > 0 && span > 1 && perSkillCD.Contains(skills[i].modelId))
                        {
                            status.skillCds[skillId] = 0;
                            span = skills[i].cd;
                            perSkillCD.Remove(skills[i].modelId);
                        }
                        FightController.current.ActionCd(this, span, skills[i].cd, skillId);
                    }
                    else
                    {
                        // Skills with no cooldown entry are reported as 0 of 0.
                        FightController.current.ActionCd(this, 0, 0, skillId);
                    }
                }
            }
            // Freezing stops animation speed and movement. Otherwise the transform moves at
            // moveType times moveSpeed times the status move rate, e.g. -1 × 3 × 0.5 = -1.5.
            if (!death && status.IsFrozen())
            {
                roleBase.SetSpeed(0);
                if (moveType != 0)
                {
                    moveType = 0;
                }
            }
            else
            {
                roleBase.SetSpeed(1);
                roleTrans.SetSpeed(moveType * moveSpeed * status.GetMoveRate());
            }
            // The blind mask is shown only for the local player's own role.
            if (this == FightController.current.roleController)
            {
                if (status.IsBlind())
                {
                    if (CloseBlindAction == null)
                    {
                        // The mask is given the centre of this role's collider as its position
                        // source.
                        CloseBlindAction = ZWidget<GameWidget>.instance.BeginDarkMask(() =>
                        {
                            return myCollider.coll.bounds.center;
                        });
                    }
                }
                else
                {
                    if (CloseBlindAction != null)
                    {
                        CloseBlindAction();
                        CloseBlindAction = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Call only after LoadFormation. The fixed-step task starts near the end, after every
    /// component it uses has been added.
    /// </summary>
    public void MyStart(bool left)
    {
        nameShow = GetComponentInChildren<NameShow>();
        lastBigSkillTime = DateTime.Now;
        if (this == FightController.current.roleController)//别人的足音不要听到...
        {
            // The footstep loop starts paused; Move plays or pauses it.
            walkSound = ZSoundTool.instance.CreateSoundLoopFight("walk");
            walkSound.transform.SetParent(this.transform, false);
            walkSound.Pause();
        }
        energy = 5;
        this.left = left;
        roleTrans = gameObject.AddComponent<RoleTransform>();
        roleTrans.netCodeType = (int)CzfAnimatorStateEncoder.CodeType.role;
        // Movement, jump and energy parameters come from the role template that LoadFormation
        // stored in info.
        moveSpeed = HashtableTool.GetVal<float>(info, "movespeed");
        jumpCD = HashtableTool.GetVal<float>(info, "jumpcd");
        jumpDownRate = HashtableTool.GetVal<float>(info, "jumpdownrate");
        jumpGravity = HashtableTool.GetVal<float>(info, "jumpgravity");
        jumpSpeed = HashtableTool.GetVal<float>(info, "jumpspeed");
        energyAddSpeed = HashtableTool.GetVal<float>(info, "energyaddspeed");
        energyMax = HashtableTool.GetVal<float>(info, "energymax");
        myCollider = harmAble.GetComponent<MyCollider2D>();
        myCollider.used = true;
        harmAble.harmPos = harmNumPos;
        harmAble.Init(hpSlider, this);
        harmAble.OnHarm += (float harm, MonoBehaviour resource) =>
        {
            if (OnHarm != null)
            {
                OnHarm(harm, resource);
                // Blood appears only for positive harm. The null check passes after MyStart,
                // because MyStart subscribes its BreakCharge handler to OnHarm.
                if (harm > 0)
                {
                    EffectManager.current.CreateEffect("JS_blood_shared", myCollider.coll.bounds.center, transform.rotation, transform);
                }
            }
        };
        harmAble.OnDiffHp += (float harm, RoleController r) =>
        {
            // Every HP change is forwarded to FightController with the slider's current and
            // maximum value.
            FightController.current.ChangeHp(this, harmAble.slider.value, harmAble.slider.maxValue);
            if (OnDiffHp != null)
            {
                OnDiffHp(harm);
            }
        };
        harmAble.OnDie += RoleDie;
        status = gameObject.AddComponent<RoleStatus>();
        roleMage = gameObject.AddComponent<RoleMage>();
        roleMage.MyStart(this);
        // Every attack raised through OnAttack also grants anger through AttackAddAnger.
        OnAttack += AttackAddAnger;
        attackBack = gameObject.AddComponent<AttackBack>();
        attackBack.MyStart(this);
        roleBase = GetComponent<RoleBase>();
        // During an entrance, the name and HP bar stay hidden until RoleBase raises OnEntranceEnd.
        if (!roleBase.entranceEnd)
        {
            nameShow.gameObject.SetActive(false);
            hpSlider.gameObject.SetActive(false);
            roleBase.OnEntranceEnd += () => {
                nameShow.gameObject.SetActive(true);
                hpSlider.gameObject.SetActive(true);
            };
        }
        roleBase.MyStart(this);
        if (OnMyStart != null)
        {
            OnMyStart();
        }
        CzfFixedUpdateManager.current.StartTask(MyFixedTask(), this);
        // Any harm resets the charge start time, so a charge restarts from zero.
        OnHarm += (target, msg) =>
        {
            BreakCharge();
        };
    }

    /// <summary>
    /// Subscribed to harmAble.OnDie. The death count used here is the stored count plus one and is
    /// not saved; ReLiveTask stores the increment.
    /// </summary>
    public void RoleDie(RoleController fromRole)
    {
        if (GamePara.FIGHT_SINGLE_TYPES.Contains(FightController.type))
        {
            // In single-player fights, with maxDeathCount 3 and 2 deaths stored, this third death
            // ends the fight. The result is 0 when the local player's role dies and 1 otherwise.
            int deathCount = formationData.deathCount + 1;
            int maxDeathCount = HashtableTool.GetVal<int>(GamePara.gameConfig, "maxDeathCount");
            if (deathCount >= maxDeathCount)
            {
                if (this == FightController.current.roleController)
                {
                    FightController.current.StandaloneEnd(0);
                }
                else
                {
                    FightController.current.StandaloneEnd(1);
                }
            }
        }
        else
        {
            // Networked fights report the death and the new count to the fight server instead.
            KServer.current.fightServer.Call("UserDie", FightController.roomId, id, formationData.deathCount + 1);
        }
        if (OnDie != null)
        {
            OnDie(this, fromRole);
        }
        RoleDie2(fromRole);
    }

    /// <summary>
    /// Starts the death sequence and sound only while death is still false; MyHidden inside DieTask
    /// sets it.
    /// </summary>
    public void RoleDie2(RoleController fromRole)
    {
        if (!death)
        {
            this.StartCzfTask(DieTask(fromRole));
            string dieSound = HashtableTool.GetVal<string>(info, "dieSound", null);
            if (!StringTool.IsNullOrEmpty(dieSound))
            {
                ZSoundTool.instance.PlaySound(dieSound, ZSoundTool.SoundType.fight);
            }
        }
    }

    public void MyHidden()
    {
        // Turns off every collider under this role and hides the HP bar.
        MyCollider2D[] myColliders = GetComponentsInChildren<MyCollider2D>();
        foreach (var item in myColliders)
        {
            item.used = false;
        }
        if (harmAble != null && harmAble.slider != null && harmAble.slider.slider != null)
        {
            harmAble.slider.slider.gameObject.SetActive(false);
        }
        // Move is called before death is set, since Move does nothing once death is true.
        Move(0);
        death = true;
        deathTime = CzfFixedUpdateManager.time;
    }

    IEnumerator DieTask(RoleController fromRole)
    {
        TrasformTool.ClearChildren(effectParent);
        TrasformTool.ClearChildren(buffParent);
        status.Clear();
        roleBase.PlayDeath();
        MyHidden();
        // Waits two seconds of fixed-step time, counted with deltaTime, after PlayDeath.
        float time = 2;
        while (time > 0)
        {
            yield return CzfFixedUpdateManager.wait;
            time -= CzfFixedUpdateManager.deltaTime;
        }
        // Effects, buffs and status are cleared a second time, so anything attached during the
        // wait is removed too.
        TrasformTool.ClearChildren(effectParent);
        TrasformTool.ClearChildren(buffParent);
        status.Clear();
        if (reLive)
        {
            // The relive task runs on FightController rather than on this role, whose GameObject
            // ReLiveTask deactivates at once.
            FightController.current.StartCzfTask(ReLiveTask(fromRole));
        }
        else
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Static, so it decides for every role whether death leads to ReLiveTask or Destroy.
    /// </summary>
    public static bool reLive = true;
    IEnumerator ReLiveTask(RoleController fromRole)
    {
        this.gameObject.SetActive(false);
        // Falls back to 3 when the config has no maxDeathCount.
        int maxDeathCount = HashtableTool.GetVal<int>(GamePara.gameConfig, "maxDeathCount", 3);
        // The death counter is actually incremented here. OnRoleDie fires even for the last
        // allowed death.
        formationData.deathCount += 1;
        if (FightController.OnRoleDie != null)
        {
            FightController.OnRoleDie(this, fromRole);
        }
        // There is no relive once the limit is reached, nor on machines that do not control this
        // role.
        if (formationData.deathCount >= maxDeathCount)
        {
            yield break;
        }
        if (!FightController.current.CheckMyControl(this))
        {
            yield break;
        }
        if (FightController.OnRoleReLive != null)
        {
            FightController.OnRoleReLive(this);
        }
    }
    /// <summary>
    /// Replaces this role with a fresh one built from the same formation data, carrying over the
    /// spawn index, current anger and aiIndex.
    /// </summary>
    public void ReLive(int index)
    {
        Destroy(this.gameObject);
        formationData.index = index;
        formationData.anger = anger;
        RoleController r = FightController.current.CreateRole(formationData);
        r.aiIndex = aiIndex;
    }
    /// <summary>
    /// Anger gained equals the skill's template cost times the recover rate; cost 4 at a rate of
    /// 0.5 gives 2.
    /// </summary>
    void AttackAddAnger(Skill skill, Vector2 target)
    {
        float cost = HashtableTool.GetVal<float>(GamePara.skillTemplate[skill.skillId], "cost");
        FightController.current.ChangeAnger(this, cost * GamePara.DEFAULT_ARGER_RECOVER_SPEED_RATE);
    }

    public void LoadFormation(Hashtable formation)
    {
        this.formation = formation;
        int roleId = HashtableTool.GetVal<int>(formation, "roleid");
        info = GamePara.roleTemplate[roleId];
        attackSkill = HashtableTool.GetVal<int>(info, "attackskill");
        bigSkillId = GamePara.GetBigSkillId(roleId);
        // Skills come as a comma-separated id list. Every entry must parse as an integer, since
        // Convert.ToInt32 throws on an empty or non-numeric entry.
        string skillArr = HashtableTool.GetVal<string>(formation, "skills");
        skills = new List<SkillInfo>();
        foreach (string item in skillArr.Split(','))
        {
            int skillId = Convert.ToInt32(item);
            Hashtable skill = GamePara.GetSkillConfig(skillId);
            int modelId = HashtableTool.GetVal<int>(skill, "modelid");
            // Skills with a model id are listed under that model id; others are listed under their
            // own id.
            if (modelId != 0)
            {
                skills.Add(SkillInfo.Create(modelId, this));
            }
            else
            {
                skills.Add(SkillInfo.Create(skillId, this));
            }
        }
        float hp = HashtableTool.GetVal<float>(info, "inithp");
        lv = HashtableTool.GetVal<int>(formation, "rolelv");
        // Base inithp is scaled by the role level through GetRoleHp and becomes both maximum and
        // current HP.
        hp = GamePara.GetRoleHp(hp, lv);
        hpSlider = GetComponentInChildren<HpSlider>();
        hpSlider.MyStart(this);
        hpSlider.value = hpSlider.maxValue = hp;
        FightController.current.SkillChange(this);
        FightController.current.ChangeAnger(this, anger);
    }

    public void LoadUserMarge(List<Hashtable> userMarges)
    {
        // Replaces all entries. Later items with the same skillid overwrite earlier ones, and each
        // item is stored as a clone.
        this.userMarges.Clear();
        foreach (var item in userMarges)
        {
            int skillId = HashtableTool.GetVal<int>(item, "skillid");
            this.userMarges[skillId] = HashtableTool.HtClone(item);
        }
    }

    public int GetSkillLv(int skillId)
    {
        // Skill id 0 stands for the role's basic attack.
        if (skillId == 0)
        {
            skillId = HashtableTool.GetVal<int>(info, "attackskill");
        }
        Hashtable marge = GetSkillMarge(skillId);
        // Without a user entry, skills of category 3 or 4 take the role level and all others take
        // level 0.
        if (marge == null)
        {
            Hashtable skill = GamePara.GetSkillConfig(skillId);
            int type = HashtableTool.GetVal<int>(skill, "category");
            if (type == 3 || type == 4)
            {
                return lv;
            }else
            {
                return 0;
            }           
        }
        return HashtableTool.GetVal<int>(marge, "skilllv");
    }

    Hashtable GetSkillMarge(int skillId)
    {
        Hashtable marge;
        if (userMarges.TryGetValue(skillId, out marge))
        {
            return marge;
        }
        return null;
    }

    [HideInInspector]
    public float chargeTime;
    [HideInInspector]
    public float chargeMaxTime;
    [HideInInspector]
    public int chargeSkillId;
    /// <summary>
    /// Starts charging only when a different skill is chosen; repeating the same skill keeps the
    /// original start time.
    /// </summary>
    void ChargeSkill(int skillId, float chargeMaxTime)
    {
        if (skillId == 0)
        {
            return;
        }
        if (skillId != chargeSkillId)
        {
            chargeSkillId = skillId;
            chargeTime = CzfFixedUpdateManager.time;
            this.chargeMaxTime = chargeMaxTime;
        }
    }
    /// <summary>
    /// Restarts the charge clock without dropping the charging skill.
    /// </summary>
    void BreakCharge()
    {
        chargeTime = CzfFixedUpdateManager.time;
    }
    void UnChargeSkill()
    {
        chargeSkillId = 0;
    }
    /// <summary>
    /// Ignored once dead; otherwise stores the angle and lets RoleBase turn for the attack.
    /// </summary>
    public void SetAngle(float angle)
    {
        if (death)
        {
            return;
        }
        this.angle = angle;
        roleBase.PerAttack(angle);
    }

    public bool debugAttack;
    /// <summary>
    /// Aims at target for skillId, where 0 means the basic attack. Returns false when aiming is
    /// refused: player control under CantAim, dead, frozen, or a replaced skill of category
    /// attack2. Returns true otherwise, even when a status effect then resets the attack.
    /// </summary>
    public bool SetTarget(Vector2 target, int skillId, bool noAim = false, bool control = false)
    {
        if (control)
        {
            if (status.CantAim())
            {
                UnSetTarget();
                return false;
            }
        }
        if (death)
        {
            return false;
        }
        if (status.IsFrozen())
        {
            UnSetTarget();
            return false;
        }
        if (skillId == 0)
        {
            skillId = attackSkill;
        }
        if (!noAim)
        {
            if (OnAim != null)
            {
                OnAim(target);
            }
        }
        // The category and aim type come from the skill that the status substitutes for skillId.
        int realSkillId = status.ReplaceSkill(skillId);
        Hashtable skill = GamePara.GetSkillConfig(realSkillId);
        int type = HashtableTool.GetVal<int>(skill, "category");
        if (type == (int)Skill.Type.attack2)
        {
            UnSetTarget();
            return false;
        }
        // Calls without control leave the angle unchanged while RoleBase holds attack locks.
        if (!control && roleBase.attLocks.Count > 0)
        {
            return true;
        }
        int aimType = HashtableTool.GetVal<int>(skill, "aimtype");
        angle = GetAngle(target, aimType);
        SetAngle(angle);
        // Status blocks are checked after turning, so the role still faces the target.
        if (status.CantAttack() && skillId == attackSkill)
        {
            UnSetTarget();
            return true;
        }
        if (status.CantSkill() || status.CantSkill2())
        {
            if (skillId != attackSkill)
            {
                UnSetTarget();
                return true;
            }
        }
        if (!showArrow)
        {
            return true;
        }
        return true;
    }

    /// <summary>
    /// Ignored when dead or frozen; otherwise RoleBase resets its attack state.
    /// </summary>
    public void UnSetTarget()
    {
        if (death)
        {
            return;
        }
        if (status.IsFrozen())
        {
            return;
        }
        roleBase.ResetAttack();
    }

    /// <summary>
    /// Also overwrites the angle field.
    /// </summary>
    public float GetAngle(Vector2 target, int aimType)
    {
        if (aimType == (int)Skill.AimType.parabolic)
        {
            angle = GamePara.ParabolicInitialVelocity(this, target, rHandPos.position);
        }
        else
        {
            angle = GamePara.LineVelocity(target, rHandPos.position);
            // The left team negates the line angle. The other team mirrors it as 180 plus the
            // angle, wrapped into (-180, 180]: 30 becomes 210 and then -150, while -20 becomes
            // 160.
            if (team == FightController.current.teamL)
            {
                angle = -angle;
            }
            else
            {
                angle = 180f + angle;
                if (angle > 180f)
                {
                    angle = angle - 360f;
                }//果然是从180开始的角度,需要如此处理
            }
        }
        return angle;
    }

    /// <summary>
    /// moveType is a signed direction that MyFixedUpdate multiplies into the speed. Requests are
    /// ignored while dead, frozen or unable to be controlled.
    /// </summary>
    public void Move(int moveType)
    {
        if (death)
        {
            return;
        }
        if (status.IsFrozen() || status.CantControl())
        {
            return;
        }
        // walkSound exists only for the local player's role.
        if (walkSound != null)
        {
            if (moveType == 0)
            {
                walkSound.Pause();
            }
            else
            {
                walkSound.Play();
            }
        }
        this.moveType = moveType;
    }

    public void Jump()
    {
        if (death)
        {
            return;
        }
        if (status.IsFrozen() || status.CantControl())
        {
            return;
        }
        // A move rate of zero also blocks jumping.
        if (status.GetMoveRate() == 0)
        {
            return;
        }
        // The sound plays only when a jump starts, but Jump is still called while airborne.
        if (!roleTrans.blnJumping)
        {
            ZSoundTool.instance.PlaySound("jump", ZSoundTool.SoundType.fight);
        }
        roleTrans.Jump();
    }
    public void HiddenArrow()
    {

    }

    /// <summary>
    /// Entry point for a local attack request; skillId 0 means the basic attack. Each check below
    /// returns early without spending anything. Only after all checks pass are the locks and
    /// cooldown set and the attack passed to the sync overload.
    /// </summary>
    public void Attack(int skillId, Vector2 target, int fromSkillID)
    {
        // While sealed, a skill whose template modelid is in status.seal is refused. The basic
        // attack, id 0, is not checked here.
        if (!status.IsSeal())
        {
        }
        else
        {
            if (skillId != 0)
            {
                Hashtable skill = GamePara.skillTemplate[skillId];
                foreach (int temp in status.seal)
                {
                    int modelId = HashtableTool.GetVal<int>(skill, "modelid");
                    if (modelId == temp)
                    {
                        return;
                    }

                }
            }
        }
        if (death)
        {
            if (debugAttack) Debug.Log("已死亡");
            return;
        }
        if (status.IsFrozen())
        {
            HiddenArrow();
            if (debugAttack) Debug.Log("被冰冻");
            return;
        }
        if (status.CantSkill() || status.CantSkill2())
        {
            if (skillId != 0)
            {
                HiddenArrow();
                if (debugAttack) Debug.Log("被禁技能");
                return;
            }
        }
        if (status.CantAttack() && skillId == 0)
        {
            HiddenArrow();
            if (debugAttack) Debug.Log("被禁普攻");
            return;
        }

        // fromSkillID becomes the basic attack only when both ids are 0. This is checked before
        // skillId itself is replaced.
        if (skillId == fromSkillID && fromSkillID == 0)
        {
            fromSkillID = attackSkill;
        }
        if (skillId == 0)
        {
            skillId = attackSkill;
        }
        float charge = 0;
        // The charge fraction is elapsed time over chargeMaxTime, clamped to 0..1: started at 10,
        // now 11.5, max 3 gives 0.5. It counts only when this skill was the one charging, and
        // charging is cleared either way.
        if (chargeSkillId == skillId)
        {
            charge = (CzfFixedUpdateManager.time - chargeTime);
            charge = FloatTool.Clamp01(charge / chargeMaxTime);
        }
        UnChargeSkill();
        // From here on the status-substituted skill is used, with its config adjusted for charge
        // and level.
        skillId = status.ReplaceSkill(skillId);
        Hashtable skill2 = Skill.GetChargeInfo(GamePara.skillTemplate[skillId], charge);
        skill2 = Skill.GetLvUpInfo(skill2, this, skillId);
        int modelId2 = HashtableTool.GetVal<int>(skill2, "modelid");
        int category = HashtableTool.GetVal<int>(skill2, "category");
        float cost = HashtableTool.GetVal<float>(skill2, "cost");
        float lead = HashtableTool.GetVal<float>(skill2, "leadtime");
        float post = HashtableTool.GetVal<float>(skill2, "posttime");

        float skillCd;
        // Non-attack2 skills are blocked by their cooldown, keyed by model id; attack2 skills are
        // blocked by attackLock2.
        if (category != (int)Skill.Type.attack2)
        {
            if (status.skillCds.TryGetValue(modelId2, out skillCd))
            {
                if (skillCd > 0)
                {
                    UnSetTarget();
                    if (debugAttack) Debug.Log("CD中");
                    return;
                }
            }
        }
        else
        {
            if (attackLock2)
            {
                UnSetTarget();
                if (debugAttack) Debug.Log("普攻锁");
                return;
            }
        }
        if (energy < cost)
        {
            HiddenArrow();
            if (debugAttack) Debug.Log("费不足:" + energy + "|" + cost);
            return;
        }
        // attack3 skills also need at least needAnger anger.
        if (category == (int)Skill.Type.attack3 && anger < GamePara.needAnger)
        {
            HiddenArrow();
            if (debugAttack) Debug.Log("怒气不足");
            return;
        }
        // On the controlling machine, attack3 is also limited to once per wall-clock second. A
        // refused try does not move lastBigSkillTime.
        if (category == (int)Skill.Type.attack3 && FightController.current.CheckMyControl(this))
        {
            DateTime now = DateTime.Now;
            TimeSpan dis = now - lastBigSkillTime;
            double second = dis.TotalSeconds;
            if (second < 1)
            {
                return;
            }
            lastBigSkillTime = now;
        }
        // attack2 locks further attack2 use for lead plus post time. Other skills lock it for 0.7
        // seconds, start their own cooldown of post seconds and wait in perSkillCD for the net
        // overload.
        if (category == (int)Skill.Type.attack2)
        {
            AttackCD2(lead, post);
        }
        else
        {
            AttackCD2(0, 0.7f);
            AttackCD(post, modelId2);
            perSkillCD.Add(modelId2);
        }
        if (skillId == attackSkill)
        {
            if (OnAttackSkill != null)
            {
                OnAttackSkill();
            }
        }
        // Hands off with net false, which only records the attack for frame sync.
        Attack(skillId, target, false, arrowPos.position, transform.position, charge, fromSkillID);
    }
    /// <summary>
    /// With net false, a role controlled here writes the skill, target, positions, charge and
    /// source skill to FrameSync under aiIndex and stops. With net true it applies the attack: it
    /// clears the perSkillCD entry, deducts cost plus the status cost change, uses the skill, fires
    /// OnAttack and, for category attack, refreshes the skill list.
    /// </summary>
    public void Attack(int skillId, Vector2 target, bool net, Vector2 arrowPos, Vector2 rolePos, float charge, int fromSkillID)
    {
        Skill skill = SkillManager.current.GetSkill(skillId);
        if (skill == null)
        {
            return;
        }
        Hashtable skillConfig = Skill.GetChargeInfo(GamePara.skillTemplate[skillId], charge);
        skillConfig = Skill.GetLvUpInfo(skillConfig, this, fromSkillID);
        if (!net)
        {
            if (!FightController.current.CheckMyControl(this))
            {
                return;
            }
            FrameSync.current.SetSyncFrameData(FrameSync.SyncFrameDateType.roleAttack, skillId, aiIndex);
            FrameSync.current.SetSyncFrameData(FrameSync.SyncFrameDateType.roleAttackTargetX, target.x, aiIndex);
            FrameSync.current.SetSyncFrameData(FrameSync.SyncFrameDateType.roleAttackTargetY, target.y, aiIndex);
            FrameSync.current.SetSyncFrameData(FrameSync.SyncFrameDateType.roleAttackArrowPosX, arrowPos.x, aiIndex);
            FrameSync.current.SetSyncFrameData(FrameSync.SyncFrameDateType.roleAttackArrowPosY, arrowPos.y, aiIndex);
            FrameSync.current.SetSyncFrameData(FrameSync.SyncFrameDateType.roleAttackRolePosX, rolePos.x, aiIndex);
            FrameSync.current.SetSyncFrameData(FrameSync.SyncFrameDateType.roleAttackRolePosY, rolePos.y, aiIndex);
            FrameSync.current.SetSyncFrameData(FrameSync.SyncFrameDateType.roleCharge, charge, aiIndex);
            FrameSync.current.SetSyncFrameData(FrameSync.SyncFrameDateType.roleAttackFromSkillId, fromSkillID, aiIndex);
            return;
        }
        int category = HashtableTool.GetVal<int>(skillConfig, "category");
        float cost = HashtableTool.GetVal<float>(skillConfig, "cost");
        int modelId2 = HashtableTool.GetVal<int>(skillConfig, "modelid");
        // Removing the model id here keeps MyFixedUpdate from cancelling the cooldown that Attack
        // started.
        perSkillCD.Remove(modelId2);
        cost += status.GetSkillCostChange(skillId);
        FightController.current.ChangeEnergy(this, -cost, true);
        skill.UseSkill(this, target, arrowPos, rolePos, charge, fromSkillID);
        if (OnAttack != null)
        {
            OnAttack(skill, target);
        }
        if (category == (int)Skill.Type.attack)
        {
            FlushSkillId();
        }
    }

    public void FlushSkillId()
    {
        FightController.current.SkillChange(this);
    }

    /// <summary>
    /// Sets the remaining cooldown for skillId to post seconds and reports it as just started.
    /// </summary>
    public void AttackCD(float post, int skillId)
    {
        status.skillCds[skillId] = post;
        FightController.current.ActionCd(this, 0, post, skillId);
    }

    /// <summary>
    /// Restarts the attackLock2 timer, stopping any running one first so two timers never overlap.
    /// </summary>
    public void AttackCD2(float lead, float post)
    {
        this.StopCzfTask(resetLock2);
        resetLock2 = this.StartCzfTask(ResetLock2(lead, post));
    }
    CzfCoroutine resetLock2;
    /// <summary>
    /// Holds attackLock2 for lead plus post seconds of fixed time and reports progress each step;
    /// lead 0.2 and post 0.5 give a 0.7 second lock.
    /// </summary>
    IEnumerator ResetLock2(float lead, float post)
    {
        FightController.current.ActionCd2(this, 0, lead + post);
        attackLock2 = true;
        float time = 0;
        while (time < lead + post)
        {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            FightController.current.ActionCd2(this, time, lead + post);
        }
        attackLock2 = false;
        FightController.current.ActionCd2(this, lead + post, lead + post);
    }
}
