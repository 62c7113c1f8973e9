// Stand-in for Unity's physics, box-only: every collider is an axis-aligned box under its object's scale.
// Rigidbodies move by velocity with gravity and drag, CharacterController.Move stops on solid boxes,
// triggers send OnTriggerEnter/OnTriggerExit. No rotation of boxes, no friction, no bounce.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        internal virtual Vector3 localCenter { get { return Vector3.zero; } }
        internal virtual Vector3 localSize { get { return Vector3.one; } }

        /// <summary>World box (min, max).</summary>
        internal void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(localCenter);
            Vector3 s = Vector3.Scale(transform.lossyScale, localSize);
            Vector3 half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f;
            min = c - half; max = c + half;
        }

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 localCenter { get { return center; } }
        internal override Vector3 localSize { get { return size; } }
    }

    [System.Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public CharacterController controller { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f;
        public float radius = 0.5f;
        public bool isGrounded { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override Vector3 localCenter { get { return center; } }
        internal override Vector3 localSize { get { return new Vector3(radius * 2, Mathf.Max(height, radius * 2), radius * 2); } }

        /// <summary>
        /// There is no step offset, slope limit or skin width: any solid box stops the move on that
        /// axis however low its top is. Other character controllers never block, because
        /// Physics.Solids leaves them out. Unity's controller climbs steps up to stepOffset and
        /// collides with other controllers.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            CollisionFlags flags = CollisionFlags.None;
            List<Collider> hits = new List<Collider>();
            for (int axis = 1; axis < 4; axis++)
            {
                int a = axis % 3; // y, z, x
                float d = a == 0 ? motion.x : a == 1 ? motion.y : motion.z;
                if (d == 0) continue;
                Vector3 step = Vector3.zero;
                if (a == 0) step.x = d; else if (a == 1) step.y = d; else step.z = d;
                transform.position += step;
                Box(out Vector3 min, out Vector3 max);
                foreach (Collider other in Physics.Solids(this))
                {
                    other.Box(out Vector3 omin, out Vector3 omax);
                    if (!Physics.Overlap(min, max, omin, omax)) continue;
                    float push = d > 0 ? omin[a] - max[a] : omax[a] - min[a];
                    if (Mathf.Abs(push) > Mathf.Abs(d) + 0.0001f) continue; // was inside already: ignore
                    Vector3 back = Vector3.zero; back[a] = push;
                    transform.position += back;
                    min += back; max += back;
                    if (a == 1) flags |= d < 0 ? CollisionFlags.Below : CollisionFlags.Above; else flags |= CollisionFlags.Sides;
                    if (!hits.Contains(other)) hits.Add(other);
                    Vector3 n = Vector3.zero; n[a] = d > 0 ? -1 : 1;
                    pending.Add(new ControllerColliderHit { collider = other, controller = this, normal = n, moveDirection = motion.normalized, point = transform.position });
                }
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            collisionFlags = flags;
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            ControllerColliderHit[] sent = pending.ToArray();
            pending.Clear();
            foreach (ControllerColliderHit hit in sent) gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
            return flags;
        }
        readonly List<ControllerColliderHit> pending = new List<ControllerColliderHit>();
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    /// <summary>
    /// Holds no surface normal, while Unity's RaycastHit also reports the normal of the surface
    /// that was hit.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~4;

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            return amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;
        }

        static List<Collider> All()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.Objects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is Collider col && col.Live) list.Add(col);
            return list;
        }

        internal static IEnumerable<Collider> Solids(Collider self)
        {
            foreach (Collider c in All()) if (c != self && !c.isTrigger && !(c is CharacterController)) yield return c;
        }

        static bool Moves(Collider c) { return c is CharacterController || c.attachedRigidbody != null; }

        /// <summary>
        /// No OnTriggerStay is sent while a pair keeps touching, and no OnCollision messages are
        /// sent for solid contacts, while Unity sends both.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.Objects())
            {
                if (!go.activeInHierarchy) continue;
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb == null || rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity *= 1f / (1f + rb.drag * dt);
                go.transform.position += rb.velocity * dt;
                if (rb.angularVelocity != Vector3.zero) go.transform.Rotate(rb.angularVelocity * Mathf.Rad2Deg * dt, Space.World);
            }

            List<Collider> all = All();
            List<Collider> movers = all.FindAll(Moves);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in movers)
                foreach (Collider b in all)
                {
                    if (a == b || (Moves(b) && all.IndexOf(b) < all.IndexOf(a)) || !(a.isTrigger || b.isTrigger)) continue;
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    a.Box(out Vector3 amin, out Vector3 amax);
                    b.Box(out Vector3 bmin, out Vector3 bmax);
                    if (Overlap(amin, amax, bmin, bmax)) now.Add((a, b));
                }
            foreach ((Collider a, Collider b) in now)
                if (!touching.Contains((a, b))) { Send(a, b, "OnTriggerEnter"); }
            foreach ((Collider a, Collider b) in new List<(Collider, Collider)>(touching))
                if (!now.Contains((a, b)) && a.Live && b.Live) Send(a, b, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(Collider a, Collider b, string message)
        {
            if (!a.Live || !b.Live) return;    // both hear the contact, even when the first turns a collider off
            a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray.origin, ray.direction, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in All())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.Box(out Vector3 min, out Vector3 max);
                if (Overlap(origin, origin, min, max)) continue;   // a ray from inside a collider does not hit it
                float near = 0, far = best;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    if (Mathf.Abs(dir[a]) < 1e-7f) { miss = origin[a] < min[a] || origin[a] > max[a]; continue; }
                    float t1 = (min[a] - origin[a]) / dir[a], t2 = (max[a] - origin[a]) / dir[a];
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    near = Mathf.Max(near, t1); far = Mathf.Min(far, t2);
                    miss = near > far;
                }
                if (miss || (found && near >= best)) continue;
                found = true; best = near;
                hit = new RaycastHit { collider = c, distance = near, point = origin + dir * near };
            }
            return found;
        }

    }
}
