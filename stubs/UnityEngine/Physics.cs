// Stand-in for Unity's physics, plain: gravity on non-kinematic rigidbodies, axis-aligned
// contacts that push a falling body out of what it lands on, trigger and collision messages to
// both sides, and Raycast/OverlapSphere against collider bounds with layer masks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] bool m_IsKinematic, m_UseGravity = true;
        [SerializeField] RigidbodyConstraints m_Constraints;
        [SerializeField] float m_MaxAngularVelocity = 7f;
        Vector3 myVelocity, myAngularVelocity;

        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public float maxAngularVelocity { get { return m_MaxAngularVelocity; } set { m_MaxAngularVelocity = value; } }
        public Vector3 velocity { get { return myVelocity; } set { myVelocity = value; } }
        public Vector3 angularVelocity { get { return myAngularVelocity; } set { myAngularVelocity = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (m_IsKinematic) return;
            myVelocity += Change(force, mode);
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            if (m_IsKinematic) return;
            // The change is divided by mass as for a linear force, whereas Unity divides torque by
            // the inertia tensor, so spin here ignores the body's shape and size.
            myAngularVelocity += Change(transform.TransformDirection(torque), mode);
            if (myAngularVelocity.magnitude > m_MaxAngularVelocity) myAngularVelocity = myAngularVelocity.normalized * m_MaxAngularVelocity;
        }
        Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.fixedDeltaTime / m_Mass);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / m_Mass;
                default: return v;
            }
        }

        internal bool isGrounded;

        internal void Step(float dt)
        {
            if (m_IsKinematic) return;
            // A slow body on what it stands on sleeps for the step, with no velocity at all.
            bool isResting = isGrounded && myVelocity.sqrMagnitude < 0.0625f;
            isGrounded = false;
            if (isResting) { myVelocity = Vector3.zero; return; }
            if (m_UseGravity) myVelocity += Physics.gravity * dt;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) myVelocity.x = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) myVelocity.y = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) myVelocity.z = 0;
            transform.position = transform.position + myVelocity * dt;
            // Rotation stops only when all three rotation axes are frozen, unlike Unity, which
            // freezes each axis on its own. There is no angular drag here, so spin never slows,
            // unlike Unity's default angular drag of 0.05.
            if ((m_Constraints & RigidbodyConstraints.FreezeRotation) != RigidbodyConstraints.FreezeRotation && myAngularVelocity.magnitude > 1e-4f)
                transform.rotation = Quaternion.AngleAxis(myAngularVelocity.magnitude * dt * Mathf.Rad2Deg, myAngularVelocity) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true, m_IsTrigger;
        [SerializeField] Vector3 m_Center;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        /// <summary>
        /// Every shape acts as a box of this local size, so spheres and capsules touch, block and
        /// take ray hits as their bounding boxes, unlike Unity's exact shapes.
        /// </summary>
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        public Bounds bounds
        {
            get
            {
                // The size ignores rotation, so a turned collider keeps its unturned extents,
                // while Unity's bounds grow to enclose the turned shape.
                Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale);
                return new Bounds(transform.TransformPoint(m_Center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        internal override Vector3 LocalSize { get { return m_Size; } }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal override Vector3 LocalSize { get { return Vector3.one * (2f * m_Radius); } }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] float m_Radius = 0.5f, m_Height = 2f;
        [SerializeField] int m_Direction = 1;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public int direction { get { return m_Direction; } set { m_Direction = value; } }
        internal override Vector3 LocalSize
        {
            get
            {
                float d = 2f * m_Radius, h = Math.Max(m_Height, d);
                return new Vector3(m_Direction == 0 ? h : d, m_Direction == 1 ? h : d, m_Direction == 2 ? h : d);
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;
        static Dictionary<KeyValuePair<Collider, Collider>, bool> contacts = new Dictionary<KeyValuePair<Collider, Collider>, bool>();

        static List<Collider> Active()
        {
            return Engine.FindAll<Collider>().Where(c => c.enabled).ToList();
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 d = a.center - b.center, e = a.extents + b.extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody rb in Engine.FindAll<Rigidbody>().ToList()) rb.Step(dt);
            List<Collider> all = Active();
            List<Rigidbody> bodies = all.Select(c => c.attachedRigidbody).ToList();
            var now = new Dictionary<KeyValuePair<Collider, Collider>, bool>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || ra == rb || !Tags.Collide(a.gameObject.layer, b.gameObject.layer) || !Overlap(a.bounds, b.bounds)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    now[new KeyValuePair<Collider, Collider>(a, b)] = trigger;
                    if (trigger) continue;
                    bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
                    // Of two moving bodies, the lighter one gives way.
                    if (da && (!db || ra.mass <= rb.mass)) PushOut(ra, a, b);
                    else if (db) PushOut(rb, b, a);
                }
            // A pair that turns from touching into a trigger (or back) ends one contact and starts the other.
            foreach (var p in contacts) if ((!now.ContainsKey(p.Key) || now[p.Key] != p.Value) && p.Key.Key && p.Key.Value) Tell(p.Key, "Exit", p.Value);
            foreach (var p in now) Tell(p.Key, contacts.ContainsKey(p.Key) && contacts[p.Key] == p.Value ? "Stay" : "Enter", p.Value);
            contacts = now;
        }

        static void PushOut(Rigidbody body, Collider mine, Collider other)
        {
            Bounds a = mine.bounds, b = other.bounds;
            Vector3 d = a.center - b.center, pen = a.extents + b.extents - new Vector3(Math.Abs(d.x), Math.Abs(d.y), Math.Abs(d.z));
            Vector3 v = body.velocity;
            if (pen.y <= pen.x && pen.y <= pen.z || d.y > 0 && pen.y < 0.5f)
            {
                body.transform.position += new Vector3(0, d.y >= 0 ? pen.y : -pen.y, 0);
                if (d.y >= 0 ? v.y < 0 : v.y > 0) v.y = d.y >= 0 ? Math.Min(pen.y / Time.fixedDeltaTime, 0.5f) : 0f;
                if (d.y >= 0)
                {
                    body.isGrounded = true;
                    // Friction of Unity's default material (0.6) slows a body sliding on what it stands on.
                    var h = new Vector3(v.x, 0, v.z);
                    float slow = Math.Min(h.magnitude, 0.6f * -gravity.y * Time.fixedDeltaTime);
                    h = h.magnitude > 0f ? h * (1f - slow / h.magnitude) : h;
                    v.x = h.x; v.z = h.z;
                }
            }
            else if (pen.x <= pen.z) { body.transform.position += new Vector3(d.x >= 0 ? pen.x : -pen.x, 0, 0); v.x = 0; }
            else { body.transform.position += new Vector3(0, 0, d.z >= 0 ? pen.z : -pen.z); v.z = 0; }
            body.velocity = v;
        }

        static void Tell(KeyValuePair<Collider, Collider> p, string phase, bool trigger)
        {
            Notify(p.Key, p.Value, phase, trigger);
            Notify(p.Value, p.Key, phase, trigger);
        }

        static void Notify(Collider self, Collider other, string phase, bool trigger)
        {
            if (!self || !other) return;
            object arg = trigger ? (object)other : new Collision { collider = other };
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            self.gameObject.SendMessage(message, arg);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, arg);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Active())
            {
                // Triggers are always skipped here, while Unity's raycasts hit triggers by
                // default.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t; Vector3 n;
                if (Hit(ray, c.bounds, out t, out n) && t <= best)
                {
                    best = t; found = true;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, normal = n, distance = t, collider = c };
                }
            }
            return found;
        }

        static bool Hit(Ray ray, Bounds b, out float t, out Vector3 normal)
        {
            float tmin = 0f, tmax = float.MaxValue;
            normal = Vector3.up;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z, hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                var n = new Vector3(i == 0 ? -Math.Sign(d) : 0, i == 1 ? -Math.Sign(d) : 0, i == 2 ? -Math.Sign(d) : 0);
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; normal = n; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            // An origin inside a box gives a hit at distance 0 with an upward normal, while
            // Unity's raycasts miss colliders that contain the origin.
            t = tmin;
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            // The sphere is tested as its enclosing cube, so colliders near its corners count too,
            // unlike Unity's true sphere test.
            return Active().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(c.bounds, new Bounds(position, Vector3.one * (2f * radius)))).ToArray();
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, DefaultRaycastLayers); }
    }
}
