// Stand-in for UnityEngine's Collider, its shapes and PhysicMaterial (engine stand-in; no Unity here): world bounds of each shape.
namespace UnityEngine
{
    // Each collider is the axis-aligned world box around its shape, placed by its transform.
    public class Collider : Component
    {
        static Collider()
        {
            Physics.Hook();
        }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }

        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }

        internal virtual Bounds WorldBounds()
        {
            return BoxToWorld(Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f));
        }

        // The Rigidbody this collider moves with: on its object or the nearest parent, as in Unity.
        internal Rigidbody AttachedBody()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body != null)
                {
                    return body;
                }
            }
            return null;
        }

        // The world box around a local box (center, half-size), turned and scaled by the transform.
        internal Bounds BoxToWorld(Vector3 center, Vector3 extents)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            Bounds box = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    (i & 1) == 0 ? -extents.x : extents.x,
                    (i & 2) == 0 ? -extents.y : extents.y,
                    (i & 4) == 0 ? -extents.z : extents.z);
                box.Encapsulate(m.MultiplyPoint3x4(center + corner));
            }
            return box;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            return BoxToWorld(center, size * 0.5f);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * r, 2f * r));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;   // the capsule's axis: 0 x, 1 y, 2 z

        internal override Bounds WorldBounds()
        {
            Vector3 extents = new Vector3(radius, radius, radius);
            extents[Mathf.Clamp(direction, 0, 2)] = Mathf.Max(radius, height * 0.5f);
            return BoxToWorld(center, extents);
        }
    }

    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
        public Mesh sharedMesh { get; set; }

        // The box around the mesh; a unit box when there is none.
        internal override Bounds WorldBounds()
        {
            if (sharedMesh == null)
            {
                return base.WorldBounds();
            }
            Bounds local = sharedMesh.bounds;
            return BoxToWorld(local.center, local.extents);
        }
    }

    public enum PhysicMaterialCombine
    {
        Average = 0,
        Multiply = 1,
        Minimum = 2,
        Maximum = 3
    }

    // Held values only: nothing bounces or slides here.
    public class PhysicMaterial : Object
    {
        public float bounciness { get; set; }
        public float dynamicFriction { get; set; } = 0.6f;
        public PhysicMaterialCombine bounceCombine { get; set; }
    }
}
