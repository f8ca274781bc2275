// Stand-in for UnityEngine's Collision and ContactPoint (engine stand-in; no Unity here): with the trigger and collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only the point is kept here; Unity's ContactPoint also gives the normal, the separation and
    /// both colliders.
    /// </summary>
    public struct ContactPoint
    {
        Vector3 contactPoint;

        internal ContactPoint(Vector3 point)
        {
            contactPoint = point;
        }

        public Vector3 point
        {
            get { return contactPoint; }
        }
    }

    // What one side of a collision learns about the other.
    public class Collision
    {
        readonly Collider other;
        readonly ContactPoint[] points;

        internal Collision(Collider other, ContactPoint[] points)
        {
            this.other = other;
            this.points = points;
        }

        // As in Unity: the other's rigidbody object when it has one, else the other collider's.
        public GameObject gameObject
        {
            get { return transform.gameObject; }
        }

        public Transform transform
        {
            get
            {
                Rigidbody body = other.AttachedBody();
                return body != null ? body.transform : other.transform;
            }
        }

        public ContactPoint[] contacts
        {
            get { return points; }
        }
    }

    // Each fixed step, pairs of overlapping colliders get OnTriggerEnter/Stay/Exit (one is a trigger) or
    // OnCollisionEnter/Stay/Exit (both solid, one on a moving rigidbody), when one of the two objects has a
    // Rigidbody or CharacterController, as in Unity.
    internal static class Contacts
    {
        sealed class Pair
        {
            public Collider a;
            public Collider b;
            public bool trigger;
        }

        static Dictionary<long, Pair> touching = new Dictionary<long, Pair>();

        internal static void Update()
        {
            List<Collider> colliders = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Collider c in Physics.LiveColliders())
            {
                Rigidbody body = c.AttachedBody();
                if (body == null || body.detectCollisions)
                {
                    colliders.Add(c);
                    bodies.Add(body);
                }
            }
            int n = colliders.Count;
            Bounds[] boxes = new Bounds[n];
            bool[] moves = new bool[n];
            for (int i = 0; i < n; i++)
            {
                boxes[i] = colliders[i].bounds;
                moves[i] = bodies[i] != null || colliders[i].GetComponent<CharacterController>() != null;
            }
            Dictionary<long, Pair> now = new Dictionary<long, Pair>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!(moves[i] || moves[j]) || (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])))
                    {
                        continue;
                    }
                    if (!trigger && !Dynamic(bodies[i]) && !Dynamic(bodies[j]))
                    {
                        continue;
                    }
                    // The overlap test uses the colliders' axis-aligned bounds boxes, so shapes
                    // whose boxes meet count as touching, unlike Unity, which tests the colliders'
                    // actual shapes.
                    if (boxes[i].Intersects(boxes[j]) && !Physics.Ignored(a, b))
                    {
                        now[Physics.PairKey(a, b)] = new Pair { a = a, b = b, trigger = trigger };
                    }
                }
            }
            Dictionary<long, Pair> before = touching;
            touching = now;
            foreach (KeyValuePair<long, Pair> entry in before)
            {
                if (!now.ContainsKey(entry.Key))
                {
                    Send(entry.Value, "Exit");
                }
            }
            foreach (KeyValuePair<long, Pair> entry in now)
            {
                Send(entry.Value, before.ContainsKey(entry.Key) ? "Stay" : "Enter");
            }
        }

        static bool Dynamic(Rigidbody body)
        {
            return body != null && !body.isKinematic;
        }

        static void Send(Pair pair, string phase)
        {
            if (pair.trigger)
            {
                Deliver(pair.a, "OnTrigger" + phase, pair.b);
                Deliver(pair.b, "OnTrigger" + phase, pair.a);
                return;
            }
            ContactPoint[] points = new ContactPoint[0];
            if (phase != "Exit")
            {
                Bounds a = pair.a.bounds;
                Bounds b = pair.b.bounds;
                // The single contact is the centre of the two bounds boxes' overlap, not a point
                // on the colliders' surfaces as in Unity.
                points = new ContactPoint[] { new ContactPoint((Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f) };
            }
            Deliver(pair.a, "OnCollision" + phase, new Collision(pair.b, points));
            Deliver(pair.b, "OnCollision" + phase, new Collision(pair.a, points));
        }

        // To every script on the collider's object, and on its rigidbody's object when that is another.
        // As in Unity, disabled scripts get these messages too.
        static void Deliver(Collider self, string message, object value)
        {
            if (self.gameObject == null)
            {
                return;
            }
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.AttachedBody();
            if (body != null && !ReferenceEquals(body.gameObject, self.gameObject))
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed && mb.awoken)
                    {
                        Messages.Send(mb, message, value);
                    }
                }
            }
        }
    }
}
