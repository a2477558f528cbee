/*
 * Start finds a child Spine graphic and loops idle; PlayAnimation, usable only after Start, plays
 * a two-track attack and then queues idle.
 */
using UnityEngine;
using Spine.Unity;

public class HeroAnimation : MonoBehaviour {

    public string idelName;

    public string attackNameUp;
    public string attackNameDown;

    public float alpha;

    SkeletonGraphic spine;

    // Use this for initialization
    void Start () {
        spine = GetComponentInChildren<SkeletonGraphic>();
        spine.AnimationState.SetAnimation(0, idelName, true);

    }
    public void PlayAnimation() {
        spine.AnimationState.SetAnimation(0, attackNameUp, false);

        // Track 1 overlays track 0 at one-third strength.
        spine.AnimationState.SetAnimation(1, attackNameDown, false).Alpha = 1f / 3f;

        // Delay 0 starts idle once the track-0 attack ends.
        spine.AnimationState.AddAnimation(0, idelName, true, 0);
    }
}
