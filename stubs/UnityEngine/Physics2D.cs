// Stand-in for the game engine's 2D physics, plain: polygon colliders in world space through their
// transform, line casts, trigger contacts each physics step, and rigidbodies that move by their
// velocity with drag. No collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector2[] WorldPoints() => new Vector2[0];
        public bool OverlapPoint(Vector2 point) => enabled && Polygon.Contains(WorldPoints(), point);

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] path = new Vector2[0];
        /// <summary>The shape in the object's local space.</summary>
        public Vector2[] points { get => path; set => path = value; }
        /// <summary>
        /// The index is ignored, and the single path comes back for any index, while the engine
        /// holds several paths and picks one by index.
        /// </summary>
        public Vector2[] GetPath(int index) => path;
        internal override Vector2[] WorldPoints() => path.Select(p => (Vector2)transform.TransformPoint(p)).ToArray();
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1, drag;
        public Vector2 velocity;

        public void AddForce(Vector2 force) => velocity += force / mass * Time.fixedDeltaTime;

        /// <summary>Centroid of the shapes of this object's solid colliders, in local space.</summary>
        public Vector2 centerOfMass
        {
            get
            {
                float area = 0; Vector2 sum = Vector2.zero;
                foreach (var c in gameObject.components.OfType<PolygonCollider2D>().Where(c => !c.isTrigger))
                {
                    Vector2[] p = c.points;
                    for (int i = 0; i < p.Length; i++)
                    {
                        Vector2 a = p[i], b = p[(i + 1) % p.Length];
                        float cross = a.x * b.y - b.x * a.y;
                        area += cross;
                        sum += (a + b) * cross;
                    }
                }
                return Math.Abs(area) < 1e-9f ? Vector2.zero : sum / (3 * area);
            }
        }

        public Vector2 worldCenterOfMass => transform.TransformPoint(centerOfMass);
    }

    /// <summary>The 3D rigidbody type; the game only declares a field of it.</summary>
    public class Rigidbody : Component { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// The colliders that the segment enters, nearest first, each with its entry point. A
        /// collider that contains the start point (its edge included) is left out; layerMask and
        /// the depth range (the collider's z) filter the rest.
        /// </summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders())
            {
                float z = c.transform.position.z;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || z < minDepth || z > maxDepth) continue;
                Vector2[] poly = c.WorldPoints();
                // Leaving out colliders that hold the start point matches the engine only with
                // queriesStartInColliders turned off, since by default the engine reports them.
                if (poly.Length < 3 || Polygon.Contains(poly, start) || Polygon.OnEdge(poly, start)) continue;
                float t = Polygon.FirstCrossing(poly, start, end);
                if (t <= 1) hits.Add(new RaycastHit2D { collider = c, point = start + (end - start) * t, distance = (end - start).magnitude * t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            LinecastAll(start, end, layerMask, minDepth, maxDepth).FirstOrDefault();

        static List<Collider2D> Colliders() =>
            Engine.ActiveObjects().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        /// <summary>One physics step: bodies move, then overlapping pairs with a trigger get OnTriggerStay2D.</summary>
        internal static void Simulate(float dt)
        {
            // No gravity is applied here, unlike the engine, where bodies fall under the global
            // gravity times their gravityScale.
            foreach (Rigidbody2D body in Engine.ActiveObjects().SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
            {
                body.transform.position += (Vector3)(body.velocity * dt);
                body.velocity *= 1f / (1f + body.drag * dt);
            }
            var shapes = Colliders().Select(c => (c, poly: c.WorldPoints(), body: c.attachedRigidbody)).Where(s => s.poly.Length >= 3).ToList();
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    var a = shapes[i]; var b = shapes[j];
                    if (!(a.c.isTrigger || b.c.isTrigger) || (a.body == null && b.body == null) || (a.body != null && a.body == b.body)) continue;
                    if (!Polygon.Overlap(a.poly, b.poly)) continue;
                    // Only OnTriggerStay2D is sent each step, so OnTriggerEnter2D and
                    // OnTriggerExit2D, which the engine also sends, never come from here.
                    Touch(a.c, b.c);
                    Touch(b.c, a.c);
                }
        }

        static void Touch(Collider2D self, Collider2D other)
        {
            if (!self.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(b, "OnTriggerStay2D", other);
        }
    }

    static class Polygon
    {
        public static bool Contains(Vector2[] p, Vector2 q)
        {
            bool inside = false;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
                if ((p[i].y > q.y) != (p[j].y > q.y) && q.x < (p[j].x - p[i].x) * (q.y - p[i].y) / (p[j].y - p[i].y) + p[i].x)
                    inside = !inside;
            return inside;
        }

        public static bool OnEdge(Vector2[] p, Vector2 q)
        {
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 a = p[i], d = p[(i + 1) % p.Length] - a;
                float t = Mathf.Clamp01(Vector2.Dot(q - a, d) / Math.Max(d.sqrMagnitude, 1e-12f));
                if ((a + d * t - q).magnitude < 1e-3f) return true;
            }
            return false;
        }

        /// <summary>The segment's parameter (0 to 1) at its first crossing of an edge, or 2 for none.</summary>
        public static float FirstCrossing(Vector2[] p, Vector2 s, Vector2 e)
        {
            float best = 2; Vector2 r = e - s;
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 a = p[i], d = p[(i + 1) % p.Length] - a;
                float den = r.x * d.y - r.y * d.x;
                if (Math.Abs(den) < 1e-12f) continue;
                Vector2 w = a - s;
                float t = (w.x * d.y - w.y * d.x) / den, u = (w.x * r.y - w.y * r.x) / den;
                if (t >= 0 && t <= 1 && u >= 0 && u <= 1 && t < best) best = t;
            }
            return best;
        }

        public static bool Overlap(Vector2[] a, Vector2[] b)
        {
            if (a.Max(v => v.x) < b.Min(v => v.x) || b.Max(v => v.x) < a.Min(v => v.x)
                || a.Max(v => v.y) < b.Min(v => v.y) || b.Max(v => v.y) < a.Min(v => v.y)) return false;
            if (Contains(b, a[0]) || Contains(a, b[0])) return true;
            for (int i = 0; i < a.Length; i++)
                if (FirstCrossing(b, a[i], a[(i + 1) % a.Length]) <= 1) return true;
            return false;
        }
    }
}
