// Stand-in for Spine-Unity (namespace Spine.Unity): a bone's game object and whether it follows the
// skeleton or overrides it. Plain: no bone is posed either way.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonUtilityBone : MonoBehaviour
    {
        public enum Mode
        {
            Follow,
            Override
        }

        public Mode mode;
    }
}
