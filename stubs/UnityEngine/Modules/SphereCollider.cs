// Stand-in for UnityEngine.SphereCollider: a sphere of the given radius around its transform's position.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        // The radius grows with the largest axis of the transform's scale, as in Unity.
        internal override float QueryRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
            }
        }
    }
}
