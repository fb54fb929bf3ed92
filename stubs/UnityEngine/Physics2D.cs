// Stand-in for Unity's 2D physics on polygon colliders (paths moved by the transform's position and
// scale): point raycasts by layer mask, overlaps, OnTriggerEnter2D; and LineUtility.Simplify.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual IEnumerable<Vector2[]> WorldPaths() => Enumerable.Empty<Vector2[]>();

        public int Overlap(ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            results.AddRange(Physics2D.Active().Where(c => c != this && (!contactFilter.useLayerMask || Physics2D.InMask(contactFilter.layerMask, c))
                && Physics2D.Overlaps(this, c)));
            return results.Count;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths = new();

        public int pathCount
        {
            get => paths.Count;
            set
            {
                while (paths.Count < value) paths.Add(new Vector2[0]);
                paths.RemoveRange(value, paths.Count - value);
            }
        }

        public Vector2[] GetPath(int index) => paths[index];
        public void SetPath(int index, IList<Vector2> points) => paths[index] = points.ToArray();

        internal override IEnumerable<Vector2[]> WorldPaths()
        {
            var p = transform.position;
            var s = transform.lossyScale;
            // Rotation is ignored here, and there is no collider offset. Unity also turns the
            // paths with the transform and shifts them by the offset.
            return paths.Select(path => path.Select(v => new Vector2(p.x + v.x * s.x, p.y + v.y * s.y)).ToArray());
        }
    }

    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new();

        internal static IEnumerable<Collider2D> Active() => Object.FindObjectsOfType(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled);
        internal static bool InMask(int mask, Collider2D c) => (mask & 1 << c.gameObject.layer) != 0;

        // The game always casts with a zero direction: a test of the point itself.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            new() { collider = Active().FirstOrDefault(c => InMask(layerMask, c) && c.WorldPaths().Any(p => Inside(p, origin))) };

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Active().Where(c => c.WorldPaths().Any(p => Inside(p, point) || Edges(p).Any(e => Distance(point, e.Item1, e.Item2) <= radius))).ToArray();

        internal static bool Overlaps(Collider2D a, Collider2D b) =>
            a.WorldPaths().Any(p => b.WorldPaths().Any(q => p.Any(v => Inside(q, v)) || q.Any(v => Inside(p, v))
                || Edges(p).Any(e => Edges(q).Any(f => Crosses(e.Item1, e.Item2, f.Item1, f.Item2)))));

        // Sends OnTriggerEnter2D to both objects when a trigger starts to overlap another collider.
        internal static void Step()
        {
            var colliders = Active().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    // A pair needs only a trigger here. Unity also requires a Rigidbody2D on one
                    // of the two before it reports the contact.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !Overlaps(a, b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    // Only the start of an overlap sends a message. A pair that stops touching is
                    // just left out of touching, with no OnTriggerExit2D or OnTriggerStay2D as
                    // Unity sends.
                    foreach (var m in a.GetComponents<MonoBehaviour>()) m.Message("OnTriggerEnter2D", b);
                    foreach (var m in b.GetComponents<MonoBehaviour>()) m.Message("OnTriggerEnter2D", a);
                }
            touching = now;
        }

        static IEnumerable<(Vector2, Vector2)> Edges(Vector2[] p) => p.Select((v, i) => (v, p[(i + 1) % p.Length]));

        static bool Inside(Vector2[] polygon, Vector2 point)
        {
            bool inside = false;
            foreach (var (a, b) in Edges(polygon))
                if ((a.y > point.y) != (b.y > point.y) && point.x < a.x + (point.y - a.y) / (b.y - a.y) * (b.x - a.x))
                    inside = !inside;
            return inside;
        }

        static float Cross(Vector2 o, Vector2 a, Vector2 b) => (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);

        static bool Crosses(Vector2 a, Vector2 b, Vector2 c, Vector2 d) =>
            Cross(a, b, c) * Cross(a, b, d) < 0 && Cross(c, d, a) * Cross(c, d, b) < 0;

        internal static float Distance(Vector2 point, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            var lengthSquared = ab.x * ab.x + ab.y * ab.y;
            var t = lengthSquared > 0 ? Mathf.Clamp01(((point.x - a.x) * ab.x + (point.y - a.y) * ab.y) / lengthSquared) : 0;
            return (point - (a + ab * t)).magnitude;
        }
    }

    public static class LineUtility
    {
        // Ramer-Douglas-Peucker: keeps the points farther than tolerance from the simplified line.
        public static void Simplify(List<Vector2> points, float tolerance, List<Vector2> simplifiedPoints)
        {
            simplifiedPoints.Clear();
            if (points.Count == 0) return;
            var keep = new bool[points.Count];
            keep[0] = keep[^1] = true;
            Keep(points, 0, points.Count - 1, tolerance, keep);
            simplifiedPoints.AddRange(points.Where((p, i) => keep[i]));
        }

        static void Keep(List<Vector2> points, int first, int last, float tolerance, bool[] keep)
        {
            int farthest = -1;
            float max = tolerance;
            for (int i = first + 1; i < last; i++)
            {
                var d = Physics2D.Distance(points[i], points[first], points[last]);
                if (d > max) (max, farthest) = (d, i);
            }
            if (farthest < 0) return;
            keep[farthest] = true;
            Keep(points, first, farthest, tolerance, keep);
            Keep(points, farthest, last, tolerance, keep);
        }
    }
}
