/*
 * Builds a name-to-clip map from the animator's controller. When two clips share a name, the later
 * one replaces the earlier.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AnimatorTool
{
    public static Dictionary<string, AnimationClip> GetClipsDict(this Animator animator)
    {
        var clips = animator.runtimeAnimatorController.animationClips;
        Dictionary<string, AnimationClip> ret = new Dictionary<string, AnimationClip>(clips.Length);
        foreach (var c in clips)
        {
            ret[c.name] = c;
        }
        return ret;
    }
}
