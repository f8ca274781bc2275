// Stand-in for UnityEngine's Rigidbody, ForceMode, RigidbodyConstraints and ConfigurableJoint (engine stand-in; no Unity here): free fall.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeAll = 126
    }

    // Holds its body where the joint puts it: the body does not move by itself.
    public class ConfigurableJoint : Component
    {
    }

    // Each fixed step a free body falls by gravity, is slowed by drag and moves and turns its transform by
    // its velocities. Bodies do not bounce off each other. Mass is Unity's default, 1.
    public class Rigidbody : Component
    {
        const float Mass = 1f;
        Vector3 linearVelocity;
        Vector3 spin;
        bool sleeping;

        static Rigidbody()
        {
            Physics.Hook();
        }

        public Vector3 velocity
        {
            get { return linearVelocity; }
            set
            {
                linearVelocity = value;
                sleeping = false;
            }
        }

        public Vector3 angularVelocity
        {
            get { return spin; }
        }

        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float sleepThreshold { get; set; } = 0.005f;
        public RigidbodyConstraints constraints { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                linearVelocity += Change(force, mode);
                sleeping = false;
            }
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                spin += Change(torque, mode);
                sleeping = false;
            }
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddTorque(new Vector3(x, y, z), mode);
        }

        // A push away from the point, falling off linearly to nothing at the radius (0: everywhere).
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce((distance > 0f ? away / distance : Vector3.up) * explosionForce * falloff, ForceMode.Force);
        }

        public bool IsSleeping()
        {
            return sleeping;
        }

        public void Sleep()
        {
            sleeping = true;
            linearVelocity = Vector3.zero;
            spin = Vector3.zero;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        static Vector3 Change(Vector3 amount, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    return amount / Mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration:
                    return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return amount / Mass;
                default:
                    return amount;
            }
        }

        // One fixed step of a free body: gravity, drag, then the move and turn.
        internal void Step(float dt)
        {
            if (destroyed || isKinematic || sleeping || constraints != RigidbodyConstraints.None || GetComponent<ConfigurableJoint>() != null)
            {
                return;
            }
            if (useGravity)
            {
                linearVelocity += Physics.gravity * dt;
            }
            linearVelocity *= 1f / (1f + drag * dt);
            spin *= 1f / (1f + angularDrag * dt);
            transform.position += linearVelocity * dt;
            float speed = spin.magnitude;
            if (speed > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, spin / speed) * transform.rotation;
            }
        }
    }
}
