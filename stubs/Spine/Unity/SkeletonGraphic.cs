// Stand-in for Spine-Unity (namespace Spine.Unity): the skeleton as a UI graphic. It draws nothing;
// it holds the data asset (a blank placeholder named after the object when none is set), skeleton and
// animation state, plays startingAnimation (if set) when it initializes, and advances the state every
// frame by Time.deltaTime.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic, ISkeletonComponent, ISkeletonAnimation, IAnimationStateComponent
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        Skeleton skeleton;
        AnimationState state;

        public event UpdateBonesDelegate UpdateLocal;
        public event UpdateBonesDelegate UpdateWorld;
        public event UpdateBonesDelegate UpdateComplete;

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

        public AnimationState AnimationState
        {
            get
            {
                Initialize();
                return state;
            }
        }

        public void Initialize()
        {
            if (state != null)
            {
                return;
            }
            skeleton = new Skeleton();
            state = new AnimationState(SkeletonDataAsset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                state.SetAnimation(0, startingAnimation, false);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize();
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime);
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

        // Spine builds the mesh here; nothing is drawn.
        public void LateUpdate()
        {
        }

        public void UpdateMesh()
        {
        }
    }
}
