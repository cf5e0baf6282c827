// Stand-in for UnityEngine.RaycastHit: what Physics.Raycast found.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }
        /// <summary>
        /// Unity returns an attached Rigidbody's transform first.
        /// </summary>
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }
}
