// Stand-in for the Ara Trails plug-in (Ara.AraTrail): a plain component. Nothing is drawn, so a trail
// holds no points and Clear has nothing to remove.
using UnityEngine;

namespace Ara
{
    public class AraTrail : MonoBehaviour
    {
        public void Clear()
        {
        }
    }
}
