// Stand-in for UnityEngine.Collider: a shape that Physics.Raycast and Physics.OverlapSphere find; nothing collides by itself.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // The reach of the shape around transform.position that the Physics queries use (0.5 units by default).
        internal virtual float QueryRadius { get { return 0.5f; } }
    }
}
