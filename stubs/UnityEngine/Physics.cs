// Stand-in for Unity's Physics and Physics2D queries: rays and overlaps tested against the bounds of the enabled colliders on active objects; the physics step moves bodies by their velocity and sends trigger and collision messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static int defaultSolverIterations { get; set; } = 6;
        public static bool reuseCollisionCallbacks { get; set; } = true;
        public static bool queriesHitTriggers { get; set; } = true;
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return Engine.FindObjects(typeof(Collider), false).Cast<Collider>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger));
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f) return hits;
            var ray = new Ray(origin, direction);
            foreach (var c in Colliders(layerMask, q))
            {
                var b = c.bounds;
                // Hits are tested against each collider's axis-aligned bounds box, not its shape
                // as in Unity, so a sphere or a rotated box can be hit at a corner of the box
                // around it.
                if (b.Contains(origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) continue;
                var p = ray.GetPoint(d);
                hits.Add(new RaycastHit { collider = c, distance = d, point = p, normal = Normal(b, p) });
            }
            // Hits come sorted nearest first, so RaycastAll returns them by distance here, where
            // Unity leaves the order undefined.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>
        /// The normal is the axis of the bounds face nearest the hit point, so it is one of the six
        /// axis directions, unlike Unity, which returns the shape's surface normal; bounds at the
        /// origin with extents (1,1,1) and a hit at (1,0.2,0.3) give dx = 0 and the normal (1,0,0).
        /// </summary>
        static Vector3 Normal(Bounds b, Vector3 p)
        {
            var local = p - b.center; var e = b.extents;
            float dx = Mathf.Abs(Mathf.Abs(local.x) - e.x), dy = Mathf.Abs(Mathf.Abs(local.y) - e.y), dz = Mathf.Abs(Mathf.Abs(local.z) - e.z);
            if (dx <= dy && dx <= dz) return new Vector3(Mathf.Sign(local.x), 0f, 0f);
            if (dy <= dz) return new Vector3(0f, Mathf.Sign(local.y), 0f);
            return new Vector3(0f, 0f, Mathf.Sign(local.z));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Linecast(start, end, out _, layerMask, queryTriggerInteraction);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);

        /// <summary>
        /// A collider counts when its bounds box comes within radius of the position, where Unity
        /// measures to the collider's shape.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Colliders(layerMask, queryTriggerInteraction).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(OverlapSphere(position, radius, layerMask, queryTriggerInteraction).ToList(), results);
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // A rotated box is widened to the axis-aligned box around its eight corners, so it can
            // report overlaps that Unity's oriented box test would not.
            var box = BoxBounds(center, halfExtents, orientation);
            return Colliders(layerMask, queryTriggerInteraction).Where(c => c.bounds.Intersects(box)).ToArray();
        }

        internal static Bounds BoxBounds(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            if (orientation.x == 0f && orientation.y == 0f && orientation.z == 0f && orientation.w == 0f) orientation = Quaternion.identity;
            var b = new Bounds(center, Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(center + orientation * new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x, (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z));
            return b;
        }

        static int Fill<T>(List<T> found, T[] results)
        {
            int n = System.Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) ignored.Add((collider1, collider2)); else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
        }

        static HashSet<(Collider a, Collider b)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>One physics step (Engine runs it after each FixedUpdate): non-kinematic bodies move by their velocity, then pairs of
        /// enabled colliders whose bounds overlap, one of them with a body, get OnTrigger/OnCollision Enter and Exit. A collider that is
        /// disabled, destroyed or on an inactive object ends its pairs without a message, as in Unity. No gravity or contact response.</summary>
        internal static void Simulate(float dt)
        {
            var colliders = new List<Collider>();
            foreach (var found in Engine.FindObjects(typeof(Component), false))
                if (found is Rigidbody body && !body.isKinematic) body.position += body.velocity * dt;
                else if (found is Collider c && c.enabled && !(c is WheelCollider)) colliders.Add(c);
            var live = colliders.OrderBy(c => c.GetInstanceID()).Select(c => (c, body: c.attachedRigidbody, box: c.bounds)).ToList();
            var now = new HashSet<(Collider a, Collider b)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if (live[i].body != live[j].body && Overlap(live[i].box, live[j].box) && !ignored.Contains((live[i].c, live[j].c)) && !ignored.Contains((live[j].c, live[i].c)))
                        now.Add((live[i].c, live[j].c));
            var old = touching;
            touching = now;
            var alive = new HashSet<Collider>(live.Select(l => l.c));
            foreach (var p in old) if (!now.Contains(p) && alive.Contains(p.a) && alive.Contains(p.b)) Send(p.a, p.b, "Exit");
            foreach (var p in now) if (!old.Contains(p)) Send(p.a, p.b, "Enter");
        }

        // Overlapping, not only touching: an object resting on a floor is not inside it.
        static bool Overlap(Bounds x, Bounds y)
        {
            Vector3 d = x.center - y.center, e = x.extents + y.extents;
            return Mathf.Abs(d.x) < e.x && Mathf.Abs(d.y) < e.y && Mathf.Abs(d.z) < e.z;
        }

        static void Send(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Tell(a, b, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger);
            Tell(b, a, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger);
        }

        // To every MonoBehaviour on the collider's object (disabled ones too, as in Unity), and on its body's object when that is another.
        static void Tell(Collider self, Collider other, string message, bool trigger)
        {
            if (!self || !other) return;
            object arg = trigger ? other : new Collision(self, other);
            self.gameObject.SendMessage(message, arg);
            var body = self.attachedRigidbody;
            if (body && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg);
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var ray = new Ray(new Vector3(origin.x, origin.y, 0f), new Vector3(direction.x, direction.y, 0f));
            RaycastHit2D best = default; float bestD = float.MaxValue;
            foreach (Collider2D c in Engine.FindObjects(typeof(Collider2D), false))
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds; b.extents = new Vector3(b.extents.x, b.extents.y, 1f); b.center = new Vector3(b.center.x, b.center.y, 0f);
                if (!b.IntersectRay(ray, out float d) || d > distance || d >= bestD) continue;
                bestD = d;
                var p = ray.GetPoint(d);
                // The normal is the reverse of the ray direction here, where Unity gives the
                // collider's surface normal at the hit.
                best = new RaycastHit2D { collider = c, distance = d, point = new Vector2(p.x, p.y), normal = -direction.normalized };
            }
            return best;
        }
    }
}
