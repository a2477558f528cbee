/*
 * Plays animationName once on track 0 of the first SkeletonAnimation found among its children,
 * looked up lazily and cached, and stops itself when the animation completes. Stopping switches
 * the track to empty at once and raises OnMyDestroy only in play mode.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class SpineEffect : FightEffect
{
    public string animationName;

    SkeletonAnimation _animation;
    SkeletonAnimation Animation
    {
        get
        {
            if(_animation == null)
            {
                _animation = GetComponentInChildren<SkeletonAnimation>();
            }
            return _animation;
        }
    }

    public override void MyStart()
    {
        base.MyStart();
        TrackEntry temp = Animation.state.SetAnimation(0, animationName, false);
        // Removing before adding keeps exactly one completion handler on the entry.
        temp.Complete -= OnComplate;
        temp.Complete += OnComplate;
    }

    void OnComplate(TrackEntry trackEntry)
    {
        MyStop();
    }

    public override void MyStop()
    {
        base.MyStop();
        Animation.state.SetEmptyAnimation(0, 0f);
        if (Application.isPlaying && OnMyDestroy != null)
        {
            OnMyDestroy(this);
        }
    }
}
