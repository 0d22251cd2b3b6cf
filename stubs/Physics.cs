// A plain stand-in of the Unity engine so that the game's scripts run headless: box colliders,
// rigidbodies, the physics step with its trigger and collision messages, and the queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.TryGetComponent(out Rigidbody rb)) return rb;
                return null;
            }
        }
    }

    /// <summary>Every collider is an axis-aligned box: the object's rotation is ignored.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        /// <summary>
        /// Bounds here use size as given and ignore the transform's scale as well as its rotation,
        /// whereas Unity's BoxCollider bounds grow with the object's lossy scale.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position + center, size);
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public LayerMask excludeLayers;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 impulse;
    }

    public class Collision
    {
        readonly ContactPoint contact;
        internal Collision(Collider other, ContactPoint contact)
        {
            collider = other;
            this.contact = contact;
        }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        /// <summary>
        /// This stub always reports one contact and returns it for any index, whereas Unity can
        /// report several contact points for one collision.
        /// </summary>
        public int contactCount => 1;
        public ContactPoint GetContact(int index) => contact;
    }

    public static class Physics
    {
        const float Touch = 0.01f;
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static Dictionary<(int, int), (Collider a, Collider b, bool trigger)> touching = new();
        static readonly Dictionary<(int, int), Vector3> impulses = new();
        // Each collider's body, found once a step.
        static readonly Dictionary<Collider, Rigidbody> bodies = new(ReferenceEqualityComparer.Instance);

        static (int, int) Key(Collider a, Collider b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
        }

        internal static void Clear()
        {
            ignored.Clear();
            touching.Clear();
        }

        static List<Collider> Colliders() => Engine.Active().SelectMany(g => g.components.OfType<Collider>()).ToList();

        static bool Excluded(Collider a, Collider b)
        {
            Rigidbody ra = bodies[a], rb = bodies[b];
            return ignored.Contains(Key(a, b)) || (ra != null && ra.excludeLayers.Contains(b.gameObject.layer))
                || (rb != null && rb.excludeLayers.Contains(a.gameObject.layer));
        }

        // How deep two boxes overlap on each axis; negative where they are apart.
        static Vector3 Overlap(Bounds a, Bounds b)
        {
            var depth = new Vector3();
            for (int i = 0; i < 3; i++)
                depth[i] = Math.Min(a.max[i], b.max[i]) - Math.Max(a.min[i], b.min[i]);
            return depth;
        }

        /// <summary>
        /// Moves the bodies, pushes them out of solid colliders, then sends Enter, Stay and Exit
        /// for the pairs that touch now and those that touched at the last step.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            List<Collider> colliders = Colliders();
            impulses.Clear();
            bodies.Clear();
            colliders.ForEach(c => bodies[c] = c.attachedRigidbody);
            foreach (Rigidbody body in bodies.Values.Where(b => b != null && !b.isKinematic).Distinct().ToList())
            {
                // Gravity is a fixed 9.81 down the y axis here; Unity takes it from
                // Physics.gravity, which this class does not expose.
                if (body.useGravity) body.linearVelocity.y -= 9.81f * deltaTime;
                body.transform.position += body.linearVelocity * deltaTime;
                foreach (Collider own in colliders.Where(c => !c.isTrigger && bodies[c] == body))
                    foreach (Collider other in colliders.Where(c => !c.isTrigger && bodies[c] != body && !Excluded(own, c)))
                        PushOut(body, own, other);
            }

            var now = new Dictionary<(int, int), (Collider a, Collider b, bool trigger)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[a], rb = bodies[b];
                    if ((ra == null && rb == null) || ra == rb || Excluded(a, b)) continue;
                    Vector3 depth = Overlap(a.bounds, b.bounds);
                    if (depth.x > -Touch && depth.y > -Touch && depth.z > -Touch)
                        now[Key(a, b)] = (a, b, a.isTrigger || b.isTrigger);
                }

            var last = touching;
            touching = now;
            foreach (var (key, pair) in now)
                Notify(pair.a, pair.b, pair.trigger, last.ContainsKey(key) ? "Stay" : "Enter", impulses.GetValueOrDefault(key));
            foreach (var (key, pair) in last)
                if (!now.ContainsKey(key) && pair.a != null && pair.b != null && pair.a.gameObject.activeInHierarchy && pair.b.gameObject.activeInHierarchy)
                    Notify(pair.a, pair.b, pair.trigger, "Exit", Vector3.zero);
        }

        static void PushOut(Rigidbody body, Collider own, Collider other)
        {
            Bounds a = own.bounds, b = other.bounds;
            Vector3 depth = Overlap(a, b);
            if (depth.x <= 0 || depth.y <= 0 || depth.z <= 0) return;
            // Only the body being stepped moves, along the axis of least overlap, and it loses its
            // speed on that axis, with no friction, bounce or mass as in Unity's solver. Example:
            // depth (0.2, 0.5, 0.1) picks z.
            int axis = depth.x < depth.y ? (depth.x < depth.z ? 0 : 2) : (depth.y < depth.z ? 1 : 2);
            var push = new Vector3();
            push[axis] = a.center[axis] < b.center[axis] ? -depth[axis] : depth[axis];
            body.transform.position += push;
            Vector3 velocity = body.linearVelocity;
            var impulse = new Vector3();
            impulse[axis] = -velocity[axis];
            velocity[axis] = 0;
            body.linearVelocity = velocity;
            impulses[Key(own, other)] = impulse;
        }

        static void Notify(Collider a, Collider b, bool trigger, string phase, Vector3 impulse)
        {
            if (trigger)
            {
                Engine.SendToScripts(a.gameObject, "OnTrigger" + phase, b);
                Engine.SendToScripts(b.gameObject, "OnTrigger" + phase, a);
                return;
            }
            Vector3 depth = Overlap(a.bounds, b.bounds), point = new Vector3();
            for (int i = 0; i < 3; i++)
                point[i] = Math.Max(a.bounds.min[i], b.bounds.min[i]) + depth[i] / 2;
            var contact = new ContactPoint { point = point, impulse = impulse };
            Engine.SendToScripts(a.gameObject, "OnCollision" + phase, new Collision(b, contact));
            Engine.SendToScripts(b.gameObject, "OnCollision" + phase, new Collision(a, contact));
        }

        // Queries do not hit triggers, as with "Queries Hit Triggers" off in the project settings.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
            => Colliders().Where(c => !c.isTrigger && ((LayerMask)layerMask).Contains(c.gameObject.layer) && Distance(c.bounds, position) <= radius).ToArray();

        static float Distance(Bounds box, Vector3 point)
        {
            var outside = new Vector3();
            for (int i = 0; i < 3; i++)
                outside[i] = Math.Max(0, Math.Max(box.min[i] - point[i], point[i] - box.max[i]));
            return outside.magnitude;
        }

        /// <summary>The nearest box the ray enters, leaving out those it starts in.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.PositiveInfinity;
            foreach (Collider c in Colliders().Where(c => !c.isTrigger && Distance(c.bounds, ray.origin) > 0))
            {
                float enter = 0, exit = float.PositiveInfinity;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    if (Math.Abs(ray.direction[i]) < 1e-6f)
                    {
                        if (ray.origin[i] < c.bounds.min[i] || ray.origin[i] > c.bounds.max[i]) exit = -1;
                        continue;
                    }
                    float t1 = (c.bounds.min[i] - ray.origin[i]) / ray.direction[i], t2 = (c.bounds.max[i] - ray.origin[i]) / ray.direction[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter <= exit && enter < nearest)
                {
                    nearest = enter;
                    // Only the hit point is filled in, while Unity's RaycastHit also carries the
                    // collider, normal and distance.
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter };
                }
            }
            return nearest < float.PositiveInfinity;
        }
    }
}
