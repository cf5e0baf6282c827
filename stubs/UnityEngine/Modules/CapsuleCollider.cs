// Stand-in for UnityEngine.CapsuleCollider: a Collider that the Physics queries treat as 0.5 units around its position.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
    }
}
