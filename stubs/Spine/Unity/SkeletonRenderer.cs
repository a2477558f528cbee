// Stand-in for Spine-Unity (namespace Spine.Unity): the skeleton components on game objects.
// SkeletonRenderer holds the data asset and skeleton (a blank placeholder asset named after the object
// when none is set) and draws nothing. SkeletonAnimation advances its animation state every frame by
// Time.deltaTime * timeScale. SkeletonAnimator is posed by Mecanim in Unity; here it keeps no pose.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour, ISkeletonComponent
    {
        public SkeletonDataAsset skeletonDataAsset;
        Skeleton skeleton;

        public SkeletonDataAsset SkeletonDataAsset
        {
            get
            {
                if (skeletonDataAsset == null)
                {
                    skeletonDataAsset = SkeletonDataAsset.Placeholder(name);
                }
                return skeletonDataAsset;
            }
        }

        public Skeleton Skeleton
        {
            get
            {
                Initialize();
                return skeleton;
            }
        }

        public virtual void Initialize()
        {
            if (skeleton == null)
            {
                skeleton = new Skeleton();
            }
        }

        public virtual void Awake()
        {
            Initialize();
        }

        // Spine builds the mesh here; nothing is drawn.
        public virtual void LateUpdate()
        {
        }
    }

    public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation, IAnimationStateComponent
    {
        public float timeScale = 1;
        AnimationState animationState;

        public event UpdateBonesDelegate UpdateLocal;
        public event UpdateBonesDelegate UpdateWorld;
        public event UpdateBonesDelegate UpdateComplete;

        public AnimationState state
        {
            get
            {
                Initialize();
                return animationState;
            }
        }

        public AnimationState AnimationState
        {
            get { return state; }
        }

        public override void Initialize()
        {
            base.Initialize();
            if (animationState == null)
            {
                animationState = new AnimationState(SkeletonDataAsset.GetAnimationStateData());
            }
        }

        // Clears every track; the skeleton has no pose to reset.
        public void ClearState()
        {
            state.ClearTracks();
        }

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
            if (UpdateLocal != null)
            {
                UpdateLocal(this);
            }
            if (UpdateWorld != null)
            {
                UpdateWorld(this);
            }
            if (UpdateComplete != null)
            {
                UpdateComplete(this);
            }
        }
    }

    public class SkeletonAnimator : SkeletonRenderer, ISkeletonAnimation
    {
        // No bones are posed, so these are never raised.
        public event UpdateBonesDelegate UpdateLocal { add { } remove { } }
        public event UpdateBonesDelegate UpdateWorld { add { } remove { } }
        public event UpdateBonesDelegate UpdateComplete { add { } remove { } }

        public virtual void Update()
        {
        }
    }
}
