// Stand-in for UnityEngine.SkinnedMeshRenderer: a Renderer for an animated mesh; nothing is drawn.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
