// Stand-in for the Spine runtime (namespace Spine): skeleton data, animations, skeleton and bones. No
// art ships, so skeleton data is a placeholder that answers every animation name with an animation of
// that name lasting PlaceholderDuration, and a skeleton answers every bone name with a bone.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        internal readonly string name;
        public float duration;

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }
    }

    public class SkeletonData
    {
        public const float PlaceholderDuration = 1f;

        public string name;
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        public Animation FindAnimation(string animationName)
        {
            Animation animation;
            if (!animations.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, PlaceholderDuration);
                animations[animationName] = animation;
            }
            return animation;
        }
    }

    public class Bone
    {
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
    }

    public class Skeleton
    {
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();

        public Bone FindBone(string boneName)
        {
            Bone bone;
            if (!bones.TryGetValue(boneName, out bone))
            {
                bone = new Bone();
                bones[boneName] = bone;
            }
            return bone;
        }
    }

    // Named by the first commit's TextureLoader; no atlas is loaded.
    public class AtlasPage
    {
    }
}
