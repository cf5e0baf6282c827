// Stand-in for UnityEngine.Physics: answers ray and sphere queries from the enabled Colliders on active objects; no bodies move.
using System.Collections.Generic;

namespace UnityEngine
{
    // Each collider counts as a ball of Collider.QueryRadius around its transform's position (SphereCollider: its
    // scaled radius, others 0.5). A ray hits a ball when it passes within that reach of the centre, ahead of the
    // origin and within maxDistance; a ball that holds the origin is not hit, as in Unity. The hit point is the
    // point of the ray nearest the centre, so a downward tap ray over a ground collider hits the tapped ground point.
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            bool found = false;
            foreach (Collider c in FindColliders(layerMask))
            {
                Vector3 centre = c.transform.position;
                float reach = c.QueryRadius;
                if ((centre - origin).magnitude < reach) continue;
                float along = Vector3.Dot(centre - origin, dir);
                if (along < 0f || along > maxDistance) continue;
                Vector3 nearest = origin + dir * along;
                if ((centre - nearest).magnitude > reach) continue;
                if (found && along >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = c, point = nearest, distance = along };
                found = true;
            }
            return found;
        }

        // Every collider whose ball touches the sphere.
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var result = new List<Collider>();
            foreach (Collider c in FindColliders(~0))
                if ((c.transform.position - position).magnitude <= radius + c.QueryRadius) result.Add(c);
            return result.ToArray();
        }

        static IEnumerable<Collider> FindColliders(int layerMask)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
        }
    }
}
