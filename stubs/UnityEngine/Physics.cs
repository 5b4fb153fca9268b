// Stand-in for Unity's 2D physics (UnityEngine), plain: bodies move by their velocity each fixed step,
// overlapping colliders get the trigger and collision messages, solid contacts bounce, and a ray finds
// the nearest collider. Rotation of colliders is ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// No gravity is applied here, unlike Unity, where a Rigidbody2D falls under
        /// Physics2D.gravity times its gravityScale.
        /// </summary>
        public Vector2 velocity;
        public float mass = 1, drag;

        /// <summary>
        /// Force mode scales by the deltaTime at the call, so from Update a force of 10 on mass 2
        /// adds about 0.083, where Unity adds force over mass times the fixed step, 0.1, at the
        /// next physics step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);

        /// <summary>
        /// The position is ignored, so no spin results, unlike Unity, which adds torque when the
        /// point is off the centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) => AddForce(force, mode);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual bool is3D => false;
        internal Vector2 center => transform.position;
        internal Rigidbody2D body => GetComponentInParents(transform);

        static Rigidbody2D GetComponentInParents(Transform t) => t == null ? null : t.GetComponent<Rigidbody2D>() ?? GetComponentInParents(t.parent);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 half => new Vector2(size.x * Math.Abs(transform.lossyScale.x), size.y * Math.Abs(transform.lossyScale.y)) / 2;
    }

    /// <summary>A 3D box, checked by its footprint in the plane; it gets the 3D trigger messages.</summary>
    public class Collider : BoxCollider2D
    {
        internal override bool is3D => true;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() =>
            Engine.Alive().OfType<Collider2D>().Where(c => c.enabled).ToList();

        internal static void Step()
        {
            foreach (var rb in Engine.Alive().OfType<Rigidbody2D>().ToList())
            {
                rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
                rb.velocity *= 1 / (1 + rb.drag * Time.deltaTime);
            }
            var all = Colliders();
            var body = all.Select(c => c.body).ToList();
            // Only pairs with a moving side, or of 3D colliders, are checked: each from its first mover.
            bool Mover(int k) => body[k] != null || all[k].is3D;
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = 0; j < all.Count && Mover(i); j++)
                {
                    if (j == i || (j < i && Mover(j))) continue;
                    var (a, b) = i < j ? (all[i], all[j]) : (all[j], all[i]);
                    // Two 3D colliders are paired even when neither has a body, unlike Unity,
                    // where a trigger or collision message needs a Rigidbody on one side.
                    if (a.is3D != b.is3D || (!a.is3D && body[i] == body[j]) || !Overlap(a, b, out var normal, out var depth)) continue;
                    now.Add((a, b));
                    bool trigger = a.isTrigger || b.isTrigger, first = contacts.Add((a, b));
                    if (!trigger) Bounce(a, b, normal, depth);
                    // A solid contact gets no Stay message here, unlike Unity, which sends
                    // OnCollisionStay2D each step while the contact lasts.
                    if (first) Tell(a, b, trigger ? "OnTriggerEnter" : "OnCollisionEnter");
                    else if (trigger) Tell(a, b, "OnTriggerStay");
                }
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToList())
            {
                contacts.Remove((a, b));
                Tell(a, b, a.isTrigger || b.isTrigger ? "OnTriggerExit" : "OnCollisionExit");
            }
        }

        // The messages go to the components of both objects, each told of the other's collider.
        static void Tell(Collider2D a, Collider2D b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                if (self.gameObject.activeInHierarchy)
                {
                    object arg = message.StartsWith("OnCollision") ? new Collision2D { gameObject = other.gameObject } : other;
                    foreach (var c in self.gameObject.components.ToList())
                        if (c.on) Engine.Call(c, a.is3D ? message : message + "2D", arg);
                }
        }

        // A moving body is pushed out along the normal, and its velocity is reflected off the contact.
        static void Bounce(Collider2D a, Collider2D b, Vector2 normal, float depth)
        {
            foreach (var (c, n) in new[] { (a, normal), (b, -normal) })
            {
                var rb = c.body;
                if (rb == null || rb == (c == a ? b : a).body) continue;
                rb.transform.position += (Vector3)(n * depth);
                float into = Vector2.Dot(rb.velocity, n);
                // The velocity into the surface is reversed in full, as with a bounciness of 1:
                // velocity (0, -3) on normal (0, 1) gives into -3 and leaves (0, 3); Unity's
                // default material has no bounciness and removes that part instead.
                if (into < 0) rb.velocity -= n * (2 * into);
            }
        }

        // The normal points from b towards a.
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            normal = default;
            depth = 0;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                var d = a.center - b.center;
                depth = ca.worldRadius + cb.worldRadius - d.magnitude;
                normal = d.magnitude > 1e-5f ? d.normalized : new Vector2(0, 1);
                return depth > 0;
            }
            if (a is CircleCollider2D && b is BoxCollider2D)
            {
                bool hit = Overlap(b, a, out normal, out depth);
                normal = -normal;
                return hit;
            }
            var box = (BoxCollider2D)a;
            if (b is CircleCollider2D c)
            {
                var rel = c.center - box.center;
                var near = new Vector2(Math.Clamp(rel.x, -box.half.x, box.half.x), Math.Clamp(rel.y, -box.half.y, box.half.y));
                var d = rel - near;
                if (d.magnitude > 1e-5f)
                {
                    depth = c.worldRadius - d.magnitude;
                    normal = -d.normalized;
                    return depth > 0;
                }
                return BoxDepth(-rel, box.half + new Vector2(c.worldRadius, c.worldRadius), out normal, out depth);
            }
            var other = (BoxCollider2D)b;
            return BoxDepth(box.center - other.center, box.half + other.half, out normal, out depth);
        }

        // Depth along the shallower axis of two boxes whose centres lie rel apart, with half sizes summed.
        static bool BoxDepth(Vector2 rel, Vector2 sum, out Vector2 normal, out float depth)
        {
            float dx = sum.x - Math.Abs(rel.x), dy = sum.y - Math.Abs(rel.y);
            depth = Math.Min(dx, dy);
            normal = dx < dy ? new Vector2(Math.Sign(rel.x) == 0 ? 1 : Math.Sign(rel.x), 0) : new Vector2(0, Math.Sign(rel.y) == 0 ? 1 : Math.Sign(rel.y));
            return depth > 0;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (var c in Colliders().Where(c => !c.is3D))
            {
                float t = c is CircleCollider2D circle ? RayCircle(origin - c.center, dir, circle.worldRadius) : RayBox(origin - c.center, dir, ((BoxCollider2D)c).half);
                if (t >= 0 && t < nearest) (nearest, best.collider) = (t, c);
            }
            return best;
        }

        static float RayCircle(Vector2 o, Vector2 d, float r)
        {
            float b = Vector2.Dot(o, d), disc = b * b - (Vector2.Dot(o, o) - r * r);
            if (disc < 0) return -1;
            float t = -b - MathF.Sqrt(disc);
            return t >= 0 ? t : (-b + MathF.Sqrt(disc) >= 0 ? 0 : -1);
        }

        static float RayBox(Vector2 o, Vector2 d, Vector2 half)
        {
            float near = 0, far = float.MaxValue;
            foreach (var (p, v, h) in new[] { (o.x, d.x, half.x), (o.y, d.y, half.y) })
            {
                if (Math.Abs(v) < 1e-6f) { if (Math.Abs(p) > h) return -1; continue; }
                float t1 = (-h - p) / v, t2 = (h - p) / v;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }
    }
}
