// Stand-in for UnityEngine's Physics and RaycastHit (engine stand-in; no Unity here): queries against collider bounds, the fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Queries test the world bounds of the enabled colliders on active objects, filtered by layer mask;
    // triggers are hit too, as Unity's default queriesHitTriggers says. The fixed step moves rigidbodies,
    // then sends the trigger and collision messages.
    public static class Physics
    {
        static readonly HashSet<long> ignoredPairs = new HashSet<long>();
        static bool hooked;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // Called by the first Collider or Rigidbody made: physics runs in each fixed step from then on.
        internal static void Hook()
        {
            if (!hooked)
            {
                hooked = true;
                PlayerLoop.fixedStep += Simulate;
            }
        }

        static void Simulate()
        {
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    Rigidbody body = c as Rigidbody;
                    if (body != null && go.activeInHierarchy)
                    {
                        body.Step(Time.fixedDeltaTime);
                    }
                }
            }
            Contacts.Update();
        }

        // The enabled colliders of the active objects in the running game.
        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                if (go.isAsset || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    Collider collider = c as Collider;
                    if (collider != null && !collider.destroyed && collider.enabled)
                    {
                        list.Add(collider);
                    }
                }
            }
            return list;
        }

        internal static long PairKey(Collider a, Collider b)
        {
            int lo = Math.Min(a.GetInstanceID(), b.GetInstanceID());
            int hi = Math.Max(a.GetInstanceID(), b.GetInstanceID());
            return ((long)lo << 32) | (uint)hi;
        }

        internal static bool Ignored(Collider a, Collider b)
        {
            return ignoredPairs.Contains(PairKey(a, b)) || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
        }

        // The project's layer collision matrix (Unity's DynamicsManager): the layer pairs that never
        // meet, from ProjectSettings/LayerCollisions.txt beside the game ("name name" a line).
        static readonly HashSet<int> ignoredLayers = LoadIgnoredLayers();

        static HashSet<int> LoadIgnoredLayers()
        {
            HashSet<int> set = new HashSet<int>();
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "LayerCollisions.txt");
            foreach (string line in System.IO.File.Exists(file) ? System.IO.File.ReadAllLines(file) : new string[0])
            {
                string[] names = line.Trim().Split(' ');
                if (names.Length == 2 && LayerMask.NameToLayer(names[0]) >= 0 && LayerMask.NameToLayer(names[1]) >= 0)
                {
                    set.Add(LayerPair(LayerMask.NameToLayer(names[0]), LayerMask.NameToLayer(names[1])));
                }
            }
            return set;
        }

        static int LayerPair(int a, int b)
        {
            return Math.Min(a, b) * 32 + Math.Max(a, b);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignoredLayers.Contains(LayerPair(layer1, layer2));
        }

        static bool InMask(Collider c, int layerMask)
        {
            return ((1 << c.gameObject.layer) & layerMask) != 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = Cast(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(new Ray(origin, direction), maxDistance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            RaycastHit hit;
            return Raycast(start, end - start, out hit, Vector3.Distance(start, end), layerMask);
        }

        // Every hit along the ray, nearest first. As in Unity, a collider the ray starts inside is not hit.
        static RaycastHit[] Cast(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero)
            {
                return hits.ToArray();
            }
            foreach (Collider c in LiveColliders())
            {
                float distance;
                if (InMask(c, layerMask) && c.bounds.IntersectRay(ray, out distance) && distance >= 0f && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit(c, ray.GetPoint(distance), distance));
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if (InMask(c, layerMask) && c.bounds.SqrDistance(position) <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        // The pair then neither blocks a CharacterController nor gets trigger or collision messages.
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null)
            {
                return;
            }
            if (ignore)
            {
                ignoredPairs.Add(PairKey(collider1, collider2));
            }
            else
            {
                ignoredPairs.Remove(PairKey(collider1, collider2));
            }
        }
    }

    public struct RaycastHit
    {
        Collider hitCollider;
        Vector3 hitPoint;
        float hitDistance;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            hitCollider = collider;
            hitPoint = point;
            hitDistance = distance;
        }

        public Vector3 point
        {
            get { return hitPoint; }
        }

        public float distance
        {
            get { return hitDistance; }
        }

        public Collider collider
        {
            get { return hitCollider; }
        }

        // As in Unity: the transform of the rigidbody the collider belongs to, else the collider's.
        public Transform transform
        {
            get
            {
                if (hitCollider == null)
                {
                    return null;
                }
                Rigidbody body = hitCollider.AttachedBody();
                return body != null ? body.transform : hitCollider.transform;
            }
        }
    }
}
