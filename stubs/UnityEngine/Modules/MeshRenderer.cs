// Stand-in for UnityEngine.MeshRenderer: a Renderer for a static mesh; nothing is drawn.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
