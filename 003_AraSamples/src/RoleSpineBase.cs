/*
 * Drives a Spine skeleton from a role's movement and combat calls. Awake resolves named clips
 * through SpineAnimationDict. MyFixedUpdate picks a looping base clip on track 0 from roleTrans
 * jump and speed state. Attack, aim, hurt, injury, jump-start, entrance and death calls play clips
 * on higher tracks (1 to 8), most followed by a queued empty animation so the track falls back to
 * the base. lastJumping and startJumpTime follow the falling phase, so the landing clip plays once
 * on touchdown.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using Animation = Spine.Animation;

public class RoleSpineBase : RoleBase
{
    private SkeletonAnimation spineAnima;

    private Animation move1;
    private Animation move2;
    private Animation stand1;
    private Animation up;
    private Animation down;
    private Animation down2;
    private List<Animation> deaths = new List<Animation>();
    private string aimAction;
    private string defaultAttack;
    private float jumpCD;
    private SpineAnimationDict animations;
    private bool lastJumping;
    private float startJumpTime;

    void Awake()
    {
        // The skeleton may sit on this object or on a child, and its SkeletonData feeds the name
        // cache.
        spineAnima = GetComponentInChildren<SkeletonAnimation>();
        SkeletonData d1 = spineAnima.SkeletonDataAsset.GetAnimationStateData().skeletonData;
        animations = new SpineAnimationDict(d1);
        // The indexer logs and returns null for a missing name, which is why down2 and each death
        // clip are checked before use.
        move1 = animations["Forward"];
        move2 = animations["Back off"];
        stand1 = animations["Standby"];
        up = animations["jump"];
        down = animations["Fall"];
        down2 = animations["To ground"];
        deaths.Add(animations["die1"]);
        deaths.Add(animations["die2"]);

        // These are base names: GetAnimation first tries them with an _up or _down suffix, then
        // falls back to the bare name.
        aimAction = "Aim";
        defaultAttack = "attack";
    }

    public override void Start()
    {
        base.Start();
    }

    //游戏开始时调用，CS角色都存在时
    public override void MyStart(RoleController role)
    {
        base.MyStart(role);
        // jumpcd sets the landing clip's speed: a 0.5 s "To ground" clip with jumpCD 0.25 gets
        // timeScale 0.25 / 0.5 = 0.5.
        jumpCD = HashtableTool.GetVal<float>(GamePara.gameConfig, "jumpcd");
    }

    protected override void MyFixedUpdate()
    {
        base.MyFixedUpdate();
        if (spineAnima == null)
        {
            return;
        }
        Animation animation;
        if (roleTrans.blnJumping)
        {
            // Rising shows "jump" and clears lastJumping. Falling shows "Fall", and only the first
            // falling tick stamps startJumpTime, so it marks when the fall began.
            if (roleTrans.upSpeed > 0)
            {
                animation = up;
                lastJumping = false;
            }
            else
            {
                animation = down;
                if (!lastJumping)
                {
                    startJumpTime = CzfFixedUpdateManager.time;
                }
                lastJumping = true;
            }

        }
        else
        {
            // Only the first grounded tick after a fall sees lastJumping still true, and
            // lastJumping is cleared below. The landing clip therefore plays at most once, and
            // only if the fall lasted over 0.2 s.
            if (down2 != null && jumpCD > 0 && lastJumping)
            {
                if (CzfFixedUpdateManager.time - startJumpTime > 0.2f)
                {
                    TrackEntry te = spineAnima.state.SetAnimation(5, down2, false);
                    te.timeScale = jumpCD / down2.duration;
                    // A delay of 0 queues the empty animation for when the landing clip ends,
                    // clearing track 5.
                    spineAnima.state.AddEmptyAnimation(5, 0, 0);
                }
            }

            // The sign of roleTrans.speed chooses forward, back-off or standby.
            if (roleTrans.speed > 0)
            {
                animation = move1;
            }
            else if (roleTrans.speed < 0)
            {
                animation = move2;
            }
            else
            {
                animation = stand1;
            }
            lastJumping = false;
        }

        // Track 0 is set only when the chosen clip changes, so a looping clip isn't restarted
        // every tick.
        TrackEntry trackEntry = spineAnima.state.GetCurrent(0);
        if (trackEntry == null || trackEntry.Animation != animation)
        {
            spineAnima.state.SetAnimation(0, animation, true);
        }
    }



    public override void Attack(string action, float angle)
    {
        base.Attack(action, angle);
        // The clamp keeps the alpha below in [0, 1]: -30 gives 1, 15 gives (15+30)/90 → 0.5, and
        // 60 gives 0.
        angle = FloatTool.Clamp(angle, -30, 60);

        if (StringTool.IsNullOrEmpty(action))
        {
            action = defaultAttack;
        }


        // Track 3 plays the _up variant at full weight. Track 4 is applied after it with the _down
        // variant, so te2.Alpha blends one over the other.
        TrackEntry te1 = spineAnima.state.SetAnimation(3, animations.GetAnimation(action, true), false);
        TrackEntry te2 = spineAnima.state.SetAnimation(4, animations.GetAnimation(action, false), false);
        spineAnima.state.AddEmptyAnimation(3, 0, 0);
        spineAnima.state.AddEmptyAnimation(4, 0, 0);
        // A mix of 0 makes the attack snap in with no crossfade from what the tracks held before.
        te1.MixDuration = te2.MixDuration = 0;
        te2.Alpha = 1 - (angle + 30) / 90f;


    }

    public override void PerAttack(float angle)
    {
        base.PerAttack(angle);

        angle = FloatTool.Clamp(angle, -30, 60);

        // Aim loops on tracks 1 and 2 until ResetAttack empties them, using the same
        // angle-to-alpha blend as Attack.
        TrackEntry te1 = spineAnima.state.SetAnimation(1, animations.GetAnimation(aimAction, true), true);
        TrackEntry te2 = spineAnima.state.SetAnimation(2, animations.GetAnimation(aimAction, false), true);

        te1.MixDuration = te2.MixDuration = 0;
        te2.Alpha = 1 - (angle + 30) / 90f;
    }

    public override void ResetAttack()
    {
        base.ResetAttack();
        // The aim layers fade out over 0.2 s only when attLocks is empty.
        if (attLocks.Count == 0)
        {
            spineAnima.state.SetEmptyAnimation(1, 0.2f);
            spineAnima.state.SetEmptyAnimation(2, 0.2f);
        }

    }

    public override void PlayBigSkillPos()
    {
        base.PlayBigSkillPos();
    }

    public override void StopBigSkillPos()
    {
        base.StopBigSkillPos();
    }


    public override void PlayDeath()
    {
        base.PlayDeath();
        // The int overload of Random.Range excludes the upper bound, so this picks index 0 or 1 of
        // the two death clips.
        Animation ani = deaths[Random.Range(0, deaths.Count)];
        if (ani != null)
        {
            // Unlike the other overlays, no empty animation is queued after the death clip.
            spineAnima.state.SetAnimation(5, ani, false);
        }
    }


    public override void PlayInjured()
    {
        base.PlayInjured();
        Animation ani = animations["Injured1"];
        if (ani != null)
        {
            // Track 8 with no mix. The handler is removed before it is added so it is attached
            // once. End fires when the queued empty animation replaces the clip.
            TrackEntry te = spineAnima.state.SetAnimation(8, ani, false);
            te.mixDuration = 0;
            te.End -= OnInjuredEnd_Handle;
            te.End += OnInjuredEnd_Handle;

            spineAnima.state.AddEmptyAnimation(8, 0, 0);
        }
        else
        {
            // If the clip is missing, OnInjuredEnd still fires right away, so anything waiting on
            // it proceeds.
            OnInjuredEnd_Handle(null);
        }
    }

    private void OnInjuredEnd_Handle(TrackEntry trackEntry)
    {
        if (trackEntry != null)
        {
            // Spine pools TrackEntry objects, so the handler is detached before the entry is
            // reused.
            trackEntry.End -= OnInjuredEnd_Handle;
        }
        if (OnInjuredEnd != null)
        {
            OnInjuredEnd();
        }
    }


    public override void PlayEntrance()
    {
        base.PlayEntrance();

        Animation begin = animations["admission"];
        if (begin != null)
        {
            TrackEntry te = spineAnima.state.SetAnimation(5, begin, false);
            te.End -= OnEntranceEnd_Handle;
            te.End += OnEntranceEnd_Handle;
            spineAnima.state.AddEmptyAnimation(5, 0, 0);
        }
        else
        {
            OnEntranceEnd_Handle(null);
        }
    }

    private void OnEntranceEnd_Handle(TrackEntry trackEntry)
    {
        if (trackEntry != null)
        {
            trackEntry.End -= OnEntranceEnd_Handle;
        }

        if (OnEntranceEnd != null)
        {
            OnEntranceEnd();
        }
        // entranceEnd is set on both paths, whether the clip ended or was missing.
        entranceEnd = true;
    }

    public override void LockAtt()
    {
        base.LockAtt();
    }


    public override void StartJumpBegin()
    {
        base.StartJumpBegin();

        Animation ani = animations["jump_before"];
        if (ani != null)
        {
            // jump_before holds track 6 until StopJumpBegin empties it with no mix.
            spineAnima.state.SetAnimation(6, ani, false);
        }
    }

    public override void StopJumpBegin()
    {
        base.StopJumpBegin();

        spineAnima.state.SetEmptyAnimation(6, 0);
    }

    //受击停顿时长
    public override float GetHurtTime(int back)
    {
        // back 0 means no hurt pause. 3 and 2 pick their own clips, and any other value uses
        // Gethit1's duration.
        if (back == 0)
        {
            return 0;
        }
        string name = GetHurtName(back);
        return animations[name].Duration;
    }

    public override void SetHurt(int back)
    {
        base.SetHurt(back);
        string name = GetHurtName(back);
        spineAnima.state.SetAnimation(7, animations[name], false);
        // Track 7 fades back to empty over 0.2 s once the hit clip ends.
        spineAnima.state.AddEmptyAnimation(7, 0.2f, 0);
    }

    string GetHurtName(int back)
    {
        if (back == 3)
        {
            return "Gethit3";
        }
        else if (back == 2)
        {
            return "Gethit2";
        }
        return "Gethit1";
    }

}
