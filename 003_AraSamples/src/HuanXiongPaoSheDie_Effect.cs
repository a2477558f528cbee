/*
 * Plays "die1" at half speed while the effect falls under constant gravity g each fixed step until
 * its y drops to minY. Finishing the animation only unsubscribes the handler. Clearing the track
 * and stopping the fall happen in MyStop. The fall only starts when a fixed-update manager exists.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class HuanXiongPaoSheDie_Effect : FightEffect
{
    SkeletonAnimation sAnimation;
    CzfCoroutine moveCoro;
    public float g=10;
    public float minY=-10;
    public HuanXiongPaoSheDie_Effect()
    {
    }

    void Awake()
    {
        sAnimation = GetCom<SkeletonAnimation>();
    }

    public override void MyStart()
    {
        base.MyStart();
        sAnimation.state.SetAnimation(0, "die1", false).Complete += PlayOver;
        sAnimation.timeScale = 0.5f;
        if(CzfFixedUpdateManager.current!=null)
            moveCoro=MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, MoveTask());

    }

    IEnumerator MoveTask()
    {
        Vector3 downSpeed = Vector3.zero;
        yield return CzfFixedUpdateManager.wait;
        while (transform.position.y>minY)
        {
            yield return CzfFixedUpdateManager.wait;
            // Velocity grows by g per second; with g = 10 and deltaTime 0.02, each step adds 0.2
            // downward before the position moves.
            downSpeed += Vector3.down * g* CzfFixedUpdateManager.deltaTime;
            transform.position += downSpeed * CzfFixedUpdateManager.deltaTime;
        }
    }

    void PlayOver(Spine.TrackEntry trackEntry)
    {
        trackEntry.Complete -= PlayOver;
    }

    public override void MyStop()
    {
        base.MyStop();
        sAnimation.state.ClearTrack(0);
        MonoBehaviourTool.StopCzfTask(CzfFixedUpdateManager.current, moveCoro);
    }
}
