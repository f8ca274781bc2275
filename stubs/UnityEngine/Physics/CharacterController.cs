// Stand-in for UnityEngine's CharacterController and CollisionFlags (engine stand-in; no Unity here): Move stops at solid colliders.
namespace UnityEngine
{
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4,
        CollidedNone = 0,
        CollidedSides = 1,
        CollidedAbove = 2,
        CollidedBelow = 4
    }

    // Move shifts the transform, then stops the upright capsule's box at the solid colliders it ran
    // into: standing on one below (stepping up to stepOffset), under one above, or against one at a side.
    public class CharacterController : Collider
    {
        const float Touch = 0.001f;

        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public CollisionFlags collisionFlags { get; private set; }
        public Vector3 velocity { get; private set; }

        public bool isGrounded
        {
            get { return (collisionFlags & CollisionFlags.Below) != 0; }
        }

        // The capsule stays upright whatever the rotation: radius scales with x/z, height with y.
        internal override Bounds WorldBounds()
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.z));
            float h = Mathf.Max(height * Mathf.Abs(scale.y), 2f * r);
            return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, h, 2f * r));
        }

        public CollisionFlags Move(Vector3 motion)
        {
            if (destroyed || !enabled || !gameObject.activeInHierarchy)
            {
                return CollisionFlags.None;
            }
            Vector3 start = transform.position;
            Bounds before = bounds;
            transform.position = start + motion;
            Bounds after = bounds;
            CollisionFlags flags = CollisionFlags.None;
            Vector3 push = Vector3.zero;
            foreach (Collider other in Physics.LiveColliders())
            {
                if (!Blocks(other))
                {
                    continue;
                }
                Bounds box = other.bounds;
                if (!Overlap(after, box, 0) || !Overlap(after, box, 2))
                {
                    continue;
                }
                if (before.min.y >= box.max.y - stepOffset - Touch && after.min.y <= box.max.y + Touch)
                {
                    flags |= CollisionFlags.Below;
                    push.y = Mathf.Max(push.y, box.max.y - after.min.y);
                }
                else if (!Overlap(after, box, 1))
                {
                    continue;
                }
                else if (before.max.y <= box.min.y + Touch)
                {
                    flags |= CollisionFlags.Above;
                    push.y = Mathf.Min(push.y, box.min.y - after.max.y);
                }
                else
                {
                    // A side: pushed back out along each level axis it was not already inside on.
                    for (int axis = 0; axis < 3; axis += 2)
                    {
                        if (!Overlap(before, box, axis) && motion[axis] != 0f)
                        {
                            flags |= CollisionFlags.Sides;
                            push[axis] = motion[axis] > 0f
                                ? Mathf.Min(push[axis], box.min[axis] - after.max[axis])
                                : Mathf.Max(push[axis], box.max[axis] - after.min[axis]);
                        }
                    }
                }
            }
            transform.position = start + motion + push;
            collisionFlags = flags;
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            return flags;
        }

        // Solid colliders stop it: not triggers, not itself or its own children, not ignored pairs,
        // nor those of a rigidbody that detects no collisions.
        bool Blocks(Collider other)
        {
            if (other.isTrigger || Physics.Ignored(this, other))
            {
                return false;
            }
            for (Transform t = other.transform; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    return false;
                }
            }
            Rigidbody body = other.AttachedBody();
            return body == null || body.detectCollisions;
        }

        static bool Overlap(Bounds a, Bounds b, int axis)
        {
            return a.min[axis] < b.max[axis] - Touch && a.max[axis] > b.min[axis] + Touch;
        }
    }
}
