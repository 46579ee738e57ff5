// Stand-in for the game engine's API (UnityEngine): Physics raycasts against MeshCollider boxes
// (the world-space box around the mesh bounds), RaycastHit, Collider, MeshCollider.

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }

        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal virtual bool HasShape
        {
            get { return false; }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        private Mesh Shape
        {
            get { return sharedMesh != null ? sharedMesh : GetComponent<MeshFilter>()?.sharedMesh; }
        }

        internal override bool HasShape
        {
            get { return Shape != null; }
        }

        // The world-space axis-aligned box around the 8 corners of the mesh bounds.
        public override Bounds bounds
        {
            get
            {
                Mesh mesh = Shape;
                if (mesh == null)
                {
                    return base.bounds;
                }
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 min = mesh.bounds.min;
                Vector3 max = mesh.bounds.max;
                Bounds b = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                    b.Encapsulate(m.MultiplyPoint3x4(corner));
                }
                return b;
            }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            // The mask -1 takes every layer, including Ignore Raycast, which Unity's default
            // raycast mask leaves out.
            return Cast(new Ray(origin, direction), out hitInfo, maxDistance, -1);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return Cast(ray, out hitInfo, maxDistance, -1);
        }

        // Only colliders whose gameObject.layer bit is in the mask.
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            return Cast(new Ray(start, end - start), out RaycastHit hit, Vector3.Distance(start, end), layerMask);
        }

        // The nearest hit among enabled colliders on active objects in the scene.
        internal static bool Cast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if (ray.direction.sqrMagnitude < 1e-12f)
            {
                return false;
            }
            float best = float.PositiveInfinity;
            foreach (Component c in Host.Components)
            {
                if (!(c is Collider col) || !col.Alive || !col.enabled || !col.HasShape || !col.gameObject.inScene
                    || !col.gameObject.activeInHierarchy || (layerMask & (1 << col.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds b = col.bounds;
                // Hits are tested against the collider's world-space box, not the mesh triangles
                // that Unity tests. A ray can therefore hit empty space inside the box, where
                // Unity would report a miss.
                if (b.IntersectRay(ray, out float d) && d <= maxDistance && d < best)
                {
                    best = d;
                    Vector3 point = ray.GetPoint(d);
                    hitInfo = new RaycastHit { point = point, distance = d, collider = col };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
