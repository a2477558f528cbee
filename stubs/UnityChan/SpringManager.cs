// Stand-in for Unity-Chan's spring bone scripts (UnityChan.SpringManager, UnityChan.SpringBone): plain
// components holding the bones and each bone's spring force; no physics is simulated.
using UnityEngine;

namespace UnityChan
{
    public class SpringManager : MonoBehaviour
    {
        public SpringBone[] springBones = new SpringBone[0];
    }

    public class SpringBone : MonoBehaviour
    {
        public Vector3 springForce = new Vector3(0.0f, -0.0001f, 0.0f);
    }
}
