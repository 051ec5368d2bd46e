// Stand-in for Unity's 2D physics (UnityEngine.Physics2D, colliders, Rigidbody2D): overlap and raycast queries
// against circles and turned boxes, bodies integrated each fixed step, and trigger-enter messages. Not the real engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }

        public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
        {
            // An impulse torque is divided by mass here, while Unity divides it by the body's
            // rotational inertia.
            if (mode == ForceMode2D.Impulse) angularVelocity += t / mass;
            else torque += t;
        }

        internal void Integrate(float dt)
        {
            // Only added forces move the body here: unlike Unity, no gravity, drag or collision
            // response is applied, so solid colliders pass through each other.
            velocity += force / mass * dt;
            angularVelocity += torque / mass * dt;
            force = Vector2.zero;
            torque = 0;
            transform.position += (Vector3)(velocity * dt);
            transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public float distance;
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }

        /// <summary>The point of this shape nearest to p (p itself when inside).</summary>
        internal abstract Vector2 Closest(Vector2 p);
        /// <summary>Distance along the ray to the shape, or -1; 0 when the origin is inside.</summary>
        internal abstract float Cast(Vector2 origin, Vector2 dir);
        internal bool Contains(Vector2 p, float radius) { return Vector2.Distance(Closest(p), p) <= radius; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }

        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 d = p - Center;
            return d.magnitude <= WorldRadius ? p : Center + d.normalized * WorldRadius;
        }

        internal override float Cast(Vector2 origin, Vector2 dir)
        {
            Vector2 m = origin - Center;
            float c = m.sqrMagnitude - WorldRadius * WorldRadius;
            if (c <= 0) return 0;
            float b = Vector2.Dot(m, dir), disc = b * b - c;
            if (b > 0 || disc < 0) return -1;
            return -b - Mathf.Sqrt(disc);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) / 2; } }
        Vector2 ToLocal(Vector2 p) { return Quaternion.Inverse(transform.rotation) * (Vector3)(p - Center); }
        Vector2 ToWorld(Vector2 p) { return Center + (Vector2)(transform.rotation * (Vector3)p); }

        internal IEnumerable<Vector2> Corners()
        {
            Vector2 h = Half;
            foreach (Vector2 d in new[] { new Vector2(1, 1), new Vector2(1, -1), new Vector2(-1, 1), new Vector2(-1, -1) })
                yield return ToWorld(new Vector2(d.x * h.x, d.y * h.y));
        }

        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 l = ToLocal(p), h = Half;
            return ToWorld(new Vector2(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y)));
        }

        internal override float Cast(Vector2 origin, Vector2 dir)
        {
            Vector2 o = ToLocal(origin), d = Quaternion.Inverse(transform.rotation) * (Vector3)dir, h = Half;
            float near = float.MinValue, far = float.MaxValue;
            float[] os = { o.x, o.y }, ds = { d.x, d.y }, hs = { h.x, h.y };
            for (int i = 0; i < 2; i++)
            {
                if (Mathf.Abs(ds[i]) < 1e-6f)
                {
                    if (Mathf.Abs(os[i]) > hs[i]) return -1;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            if (near > far || far < 0) return -1;
            return Mathf.Max(near, 0);
        }
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Colliders(int layerMask = -1)
        {
            return Engine.Active().Where(g => (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
        {
            return Colliders(layerMask).FirstOrDefault(c => c.Contains(point, radius));
        }

        /// <summary>
        /// With no mask given, every layer is searched here, while Unity's Raycast and
        /// OverlapCircle default to DefaultRaycastLayers, which leaves out the Ignore Raycast
        /// layer.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = -1)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t = c.Cast(origin, dir);
                if (t >= 0 && t <= distance && t < best.distance)
                    best = new RaycastHit2D { collider = c, distance = t, point = origin + dir * t };
            }
            return best.collider == null ? new RaycastHit2D() : best;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca) return b.Contains(a.Center, ca.WorldRadius);
            if (b is CircleCollider2D cb) return a.Contains(b.Center, cb.WorldRadius);
            // two boxes: a corner of one inside the other, or their centres inside each other
            return a.Contains(b.Center, 0) || b.Contains(a.Center, 0) || ((BoxCollider2D)a).Corners().Any(p => b.Contains(p, 0)) || ((BoxCollider2D)b).Corners().Any(p => a.Contains(p, 0));
        }

        /// <summary>One fixed step: bodies move, then each newly touching pair with a trigger in it is told.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Engine.Active().SelectMany(g => g.components).OfType<Rigidbody2D>().ToList()) body.Integrate(dt);
            List<Collider2D> all = Colliders().ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // A pair with no Rigidbody2D on either side still gets trigger messages here,
                    // while Unity needs a Rigidbody2D on at least one of the two.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D body = a.attachedRigidbody;
                    if (body != null && body == b.attachedRigidbody) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            // Only the first step of an overlap sends a message here: unlike Unity,
            // OnTriggerStay2D, OnTriggerExit2D and the collision messages are never sent.
            List<(Collider2D, Collider2D)> entered = now.Where(p => !touching.Contains(p)).ToList();
            touching = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a && b) Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                if (a && b) Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        internal static void ResetState() { touching.Clear(); }
    }
}
