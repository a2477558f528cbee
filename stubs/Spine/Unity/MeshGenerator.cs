// Stand-in for Spine-Unity (namespace Spine.Unity): the mesh generator that the first commit's
// MeshGeneratorBuffers points at. Nothing is drawn, so it generates nothing.
namespace Spine.Unity
{
    public class MeshGenerator
    {
    }
}
