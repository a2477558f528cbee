// Stand-in for Spine-Unity (namespace Spine.Unity): the skeleton data asset. No art ships, so every
// asset is a blank placeholder whose skeleton data is named after it and answers any animation name.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        SkeletonData skeletonData;
        AnimationStateData stateData;

        internal static SkeletonDataAsset Placeholder(string name)
        {
            SkeletonDataAsset asset = CreateInstance<SkeletonDataAsset>();
            asset.name = name;
            return asset;
        }

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
            {
                skeletonData = new SkeletonData { name = name };
            }
            return skeletonData;
        }

        public AnimationStateData GetAnimationStateData()
        {
            if (stateData == null)
            {
                stateData = new AnimationStateData(GetSkeletonData(false));
            }
            return stateData;
        }
    }
}
