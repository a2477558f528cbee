/*
 * Plays the "die1" Spine animation once on track 0. When that animation completes, it clears the
 * track, stops any running slide and raises OnMyDestroy so the owner can take the effect back.
 * While the animation plays, SetEndPos can move the effect in a straight line to a target over a
 * given time on the fixed-update clock. A new call cancels the slide already running.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class HuanXiongDie_Effect : FightEffect
{
    private SkeletonAnimation sAnimation;
    private CzfCoroutine moveCoro;

    public HuanXiongDie_Effect()
    {
    }

    void Awake()
    {
        sAnimation = GetCom<SkeletonAnimation>();
    }

    public override void MyStart()
    {
        base.MyStart();

        sAnimation.state.SetAnimation(0,"die1", false).Complete += PlayOver;
    }

    void PlayOver(Spine.TrackEntry trackEntry)
    {
        // Unsubscribing stops this handler from running again if the same entry completes again.
        trackEntry.Complete -= PlayOver;
        sAnimation.state.ClearTrack(0);
        MonoBehaviourTool.StopCzfTask(CzfFixedUpdateManager.current, moveCoro);
        if(OnMyDestroy != null)
        {
            OnMyDestroy(this);
        }
    }
    public void SetEndPos(Vector3 endPos, float time)
    {
        MonoBehaviourTool.StopCzfTask(CzfFixedUpdateManager.current, moveCoro);
        moveCoro = MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, MoveTask(endPos, time));
    }

    IEnumerator MoveTask(Vector3 endPos, float time)
    {
        float nowTime = 0;
        if (time > 0)
        {
            // Constant velocity per second; for example, moving from (0,0,0) to (4,0,0) with time
            // 2 gives 2 units per second.
            Vector3 speed = (endPos - transform.position) / time;
            while (nowTime < time)
            {
                nowTime += CzfFixedUpdateManager.deltaTime;
                yield return CzfFixedUpdateManager.wait;
                transform.position += speed * CzfFixedUpdateManager.deltaTime;
            }
        }
        // Snaps exactly to endPos, which removes any overshoot from whole deltaTime steps and
        // handles a time of zero or less as an instant jump.
        transform.position = endPos;
    }
}
