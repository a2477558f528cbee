/*
 * An invisible UI graphic that builds no geometry but, as a Graphic, can still catch raycasts.
 */
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class Empty4Raycast : MaskableGraphic
    {
        protected Empty4Raycast()
        {
            useLegacyMeshGeneration = false;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
        }

    }
}
