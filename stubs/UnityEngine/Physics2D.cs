// Stand-in for Unity's 2D physics, plainly: a body that is not kinematic falls under gravity and
// stops at its first touch of another solid collider (no rolling or bouncing); contacts and trigger
// overlaps are sent as OnCollision*2D and OnTrigger*2D. Shapes are circles and unrotated boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Step lets only non-kinematic bodies with an enabled CircleCollider2D fall, and compares this
    /// step's contact and trigger pairs with the sets the caller passes back in to choose Enter,
    /// Stay or Exit messages.
    /// </summary>
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public bool isKinematic;
    }

    public class Collision2D {
        public GameObject gameObject;
    }

    public abstract class Collider2D : Behaviour {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 Center { get { return transform.position + Vector3.Scale(offset, transform.lossyScale); } }
        /// <summary>Whether a circle at c of world radius r touches this shape.</summary>
        internal abstract bool Overlaps(Vector2 c, float r);
        /// <summary>How far a circle may fall before it touches this shape.</summary>
        internal abstract float Room(Vector2 c, float r);
    }

    public class CircleCollider2D : Collider2D {
        public float radius;
        internal float R { get { return radius * transform.lossyScale.x; } }
        internal override bool Overlaps(Vector2 c, float r) { return (c - Center).sqrMagnitude <= (r + R) * (r + R); }
        internal override float Room(Vector2 c, float r) {
            Vector2 o = Center;
            float dx = c.x - o.x, sum = r + R;
            if (Math.Abs(dx) >= sum || c.y < o.y) return float.MaxValue;
            return c.y - o.y - (float)Math.Sqrt(sum * sum - dx * dx);
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size;
        Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(size.x * s.x / 2, size.y * s.y / 2); } }
        internal override bool Overlaps(Vector2 c, float r) {
            Vector2 o = Center, h = Half;
            Vector2 d = new Vector2(Math.Max(Math.Abs(c.x - o.x) - h.x, 0), Math.Max(Math.Abs(c.y - o.y) - h.y, 0));
            return d.sqrMagnitude <= r * r;
        }
        internal override float Room(Vector2 c, float r) {
            Vector2 o = Center, h = Half;
            float dx = Math.Max(Math.Abs(c.x - o.x) - h.x, 0);
            if (dx >= r || c.y < o.y) return float.MaxValue;
            return c.y - o.y - h.y - (float)Math.Sqrt(r * r - dx * dx);
        }
    }

    public static class Physics2D {
        const float gravity = 9.81f, gap = 1e-5f;

        static IEnumerable<Collider2D> Solid() { return Engine.Live<Collider2D>().Where(c => c.enabled && !c.isTrigger); }
        /// <summary>
        /// Trigger colliders are left out of both queries, while Unity's queries include triggers
        /// by default (Physics2D.queriesHitTriggers).
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return Solid().Where(c => c.Overlaps(point, radius)).ToArray(); }
        public static Collider2D OverlapPoint(Vector2 point) { return Solid().FirstOrDefault(c => c.Overlaps(point, 0)); }

        internal static void Step(HashSet<(Collider2D, Collider2D)> contacts, HashSet<(Collider2D, Collider2D)> inside) {
            List<Collider2D> solid = Solid().ToList();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>().Where(b => !b.isKinematic)) {
                CircleCollider2D me = body.GetComponent<CircleCollider2D>();
                if (me == null || !me.enabled) continue;
                body.velocity.y -= gravity * Engine.dt;
                float fall = -body.velocity.y * Engine.dt;
                Collider2D hit = null;
                foreach (Collider2D c in solid) {
                    if (c.gameObject == body.gameObject) continue;
                    float room = c.Room(me.Center, me.R) - gap;
                    if (room <= fall) { fall = Math.Max(room, 0); hit = c; }
                }
                // Only the vertical fall moves the body; velocity.x is never applied, unlike
                // Unity.
                body.transform.position -= new Vector3(0, fall, 0);
                if (hit == null) continue;
                body.velocity = Vector2.zero;
                touching.Add((me, hit));
            }
            foreach (var (a, b) in touching) Send(a, b, contacts.Contains((a, b)) ? "OnCollisionStay2D" : "OnCollisionEnter2D");
            // No OnCollisionExit2D is sent when a pair stops touching, unlike Unity.
            contacts.Clear();
            contacts.UnionWith(touching);

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D t in Engine.Live<Collider2D>().Where(c => c.enabled && c.isTrigger))
                foreach (CircleCollider2D c in solid.OfType<CircleCollider2D>())
                    if (c.GetComponent<Rigidbody2D>() != null && t.Overlaps(c.Center, c.R)) now.Add((t, c));
            foreach (var p in now) Send(p.Item1, p.Item2, inside.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var p in inside) if (!now.Contains(p)) Send(p.Item1, p.Item2, "OnTriggerExit2D");
            inside.Clear();
            inside.UnionWith(now);
        }

        static void Send(Collider2D a, Collider2D b, string message) {
            bool collision = message.StartsWith("OnCollision");
            if (!a.destroyed) a.SendMessage(message, collision ? new Collision2D { gameObject = b.gameObject } : (object)b);
            if (!b.destroyed) b.SendMessage(message, collision ? new Collision2D { gameObject = a.gameObject } : (object)a);
        }
    }
}
