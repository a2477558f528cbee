/*
 * Caches Spine animation lookups on one SkeletonData. The indexer logs and returns null for a
 * missing name without caching it, so the miss is searched again on the next call. GetAnimation
 * prefers name + "_up" or "_down", falls back to the bare name and throws CzfException if neither
 * exists. Its results are cached in a separate dictionary for each variant.
 */
using System.Collections.Generic;
using Spine;


public class SpineAnimationDict {
    public SkeletonData skeletonData;
    Dictionary<string, Animation> upAnimations = new Dictionary<string, Animation>();
    Dictionary<string, Animation> downAnimations = new Dictionary<string, Animation>();
    Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
    public SpineAnimationDict(SkeletonData skeletonData) {
        this.skeletonData = skeletonData;
    }

    public Animation this[string name] {
        get {
            Animation ani;
            if (!animations.TryGetValue(name, out ani)) {
                ani = skeletonData.FindAnimation(name);
                if (ani == null) {
                    UnityEngine.Debug.Log(skeletonData.name + " 未找到指定动作:" + name);
                    return null;
                }
                animations[name] = ani;
            }
            return ani;
        }
    }

    public Animation GetAnimation(string name, bool up) {
        Dictionary<string, Animation> d;
        string stype;
        if (up) {
            d = upAnimations;
            stype = "_up";
        } else {
            d = downAnimations;
            stype = "_down";
        }
        Animation ani;
        if (!d.TryGetValue(name, out ani)) {
            ani = skeletonData.FindAnimation(name + stype);
            if (ani == null) {
                ani = skeletonData.FindAnimation(name);
            }
            if (ani == null) {
                throw new CzfException(skeletonData.name + " 未找到指定动作:" + name);
            }
            // The cache key is the base name, so "Aim" with up true stores Aim_up, or plain Aim
            // when Aim_up is absent, under "Aim".
            d[name] = ani;
        }
        return ani;
    }
}
