/*
 * Overrides the Spine animator's Update with an empty body, so the base per-frame update never
 * runs.
 */
using UnityEngine;
using Spine.Unity;

/// <summary>
/// 优化骨骼动画播放效率
/// </summary>
public class CzfSkeletonAnimator : SkeletonAnimator
{
    public override void Update()
    {
    }
}
