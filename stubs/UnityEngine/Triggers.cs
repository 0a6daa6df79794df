// Engine stand-in: the plain trigger pass (sphere, capsule and box overlap each frame; OnTriggerEnter/Stay/Exit).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Triggers
    {
        // Spheres and capsules are a segment a-b with a radius; boxes are a centre, rotation and half size.
        private struct Shape
        {
            public bool box;
            public Vector3 a;
            public Vector3 b;
            public float r;
            public Quaternion q;
            public Vector3 half;
            public Vector3 min;
            public Vector3 max;
        }

        private static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

        internal static void Clear()
        {
            touching.Clear();
        }

        // As in the engine, a pair counts when at least one is a trigger and at least one has a Rigidbody.
        internal static void Run()
        {
            List<Collider> cols = new List<Collider>();
            foreach (GameObject go in Runtime.AllSceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if (col != null && col.enabled && !col.destroyed)
                    {
                        cols.Add(col);
                    }
                }
            }
            int n = cols.Count;
            Shape[] shapes = new Shape[n];
            Rigidbody[] bodies = new Rigidbody[n];
            for (int i = 0; i < n; i++)
            {
                shapes[i] = ShapeOf(cols[i]);
                bodies[i] = cols[i].attachedRigidbody;
            }
            Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Collider x = cols[i];
                    Collider y = cols[j];
                    // No layer check is made; the engine also skips pairs whose layers are
                    // switched off in the physics collision matrix.
                    if (x.gameObject == y.gameObject || (!x.isTrigger && !y.isTrigger))
                    {
                        continue;
                    }
                    if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]))
                    {
                        continue;
                    }
                    if (Overlap(shapes[i], shapes[j]))
                    {
                        now[Key(x, y)] = new Collider[] { x, y };
                    }
                }
            }
            Dictionary<long, Collider[]> before = touching;
            touching = now;
            foreach (KeyValuePair<long, Collider[]> pair in before)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    Notify(pair.Value[0], pair.Value[1], "OnTriggerExit");
                }
            }
            foreach (KeyValuePair<long, Collider[]> pair in now)
            {
                Notify(pair.Value[0], pair.Value[1], before.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            }
        }

        private static long Key(Collider x, Collider y)
        {
            long a = x.GetInstanceID();
            long b = y.GetInstanceID();
            return a < b ? (a << 32) | (uint)b : (b << 32) | (uint)a;
        }

        private static bool Alive(Collider c)
        {
            return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
        }

        // Both sides hear of it: the collider's object and, if elsewhere, its Rigidbody's object. Disabled scripts too.
        private static void Notify(Collider x, Collider y, string message)
        {
            Tell(x, y, message);
            Tell(y, x, message);
        }

        private static void Tell(Collider self, Collider other, string message)
        {
            if (!Alive(self) || !Alive(other))
            {
                return;
            }
            Rigidbody body = self.attachedRigidbody;
            GameObject[] targets = body != null && body.gameObject != self.gameObject
                ? new GameObject[] { self.gameObject, body.gameObject }
                : new GameObject[] { self.gameObject };
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed && Alive(self) && Alive(other))
                    {
                        Messages.Send(mb, message, other, true);
                    }
                }
            }
        }

        private static Shape ShapeOf(Collider col)
        {
            Transform t = col.transform;
            Vector3 s = t.lossyScale;
            s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            Shape shape = new Shape();
            SphereCollider sphere = col as SphereCollider;
            CapsuleCollider capsule = col as CapsuleCollider;
            BoxCollider box = col as BoxCollider;
            if (sphere != null)
            {
                shape.a = shape.b = t.TransformPoint(sphere.center);
                shape.r = sphere.radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
            }
            else if (capsule != null)
            {
                int d = Mathf.Clamp(capsule.direction, 0, 2);
                Vector3 axis = d == 0 ? Vector3.right : d == 1 ? Vector3.up : Vector3.forward;
                float along = s[d];
                float across = Mathf.Max(s[(d + 1) % 3], s[(d + 2) % 3]);
                shape.r = capsule.radius * across;
                float half = Mathf.Max(0f, capsule.height * along * 0.5f - shape.r);
                Vector3 c = t.TransformPoint(capsule.center);
                Vector3 dir = t.rotation * axis;
                shape.a = c - dir * half;
                shape.b = c + dir * half;
            }
            else if (box != null)
            {
                shape.box = true;
                shape.a = t.TransformPoint(box.center);
                shape.q = t.rotation;
                shape.half = Vector3.Scale(box.size, s) * 0.5f;
                Vector3 ax = shape.q * Vector3.right;
                Vector3 ay = shape.q * Vector3.up;
                Vector3 az = shape.q * Vector3.forward;
                Vector3 e = new Vector3(
                    Mathf.Abs(ax.x) * shape.half.x + Mathf.Abs(ay.x) * shape.half.y + Mathf.Abs(az.x) * shape.half.z,
                    Mathf.Abs(ax.y) * shape.half.x + Mathf.Abs(ay.y) * shape.half.y + Mathf.Abs(az.y) * shape.half.z,
                    Mathf.Abs(ax.z) * shape.half.x + Mathf.Abs(ay.z) * shape.half.y + Mathf.Abs(az.z) * shape.half.z);
                shape.min = shape.a - e;
                shape.max = shape.a + e;
            }
            else
            {
                shape.a = shape.b = t.position;
                // Any other collider type gets a negative radius, which Overlap treats as never
                // touching; the engine tests such colliders, mesh colliders for instance, by their
                // real shape.
                shape.r = -1f;
            }
            return shape;
        }

        private static bool Overlap(Shape x, Shape y)
        {
            if (x.box && y.box)
            {
                // Compares the world axis-aligned bounds of the two boxes, so rotated boxes count
                // as touching whenever those bounds meet, where the engine tests the oriented
                // boxes themselves.
                return x.min.x <= y.max.x && y.min.x <= x.max.x && x.min.y <= y.max.y && y.min.y <= x.max.y
                    && x.min.z <= y.max.z && y.min.z <= x.max.z;
            }
            if (x.box || y.box)
            {
                Shape box = x.box ? x : y;
                Shape seg = x.box ? y : x;
                return seg.r >= 0f && SegmentBoxDistance(seg.a, seg.b, box) <= seg.r;
            }
            if (x.r < 0f || y.r < 0f)
            {
                return false;
            }
            float reach = x.r + y.r;
            return SegmentSegmentDistanceSq(x.a, x.b, y.a, y.b) <= reach * reach;
        }

        // Closest points of two segments (Ericson, Real-Time Collision Detection 5.1.9).
        private static float SegmentSegmentDistanceSq(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            const float Eps = 1e-8f;
            Vector3 d1 = q1 - p1;
            Vector3 d2 = q2 - p2;
            Vector3 r = p1 - p2;
            float a = Vector3.Dot(d1, d1);
            float e = Vector3.Dot(d2, d2);
            float f = Vector3.Dot(d2, r);
            float s = 0f;
            float t = 0f;
            if (a <= Eps && e <= Eps)
            {
                return r.sqrMagnitude;
            }
            if (a <= Eps)
            {
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= Eps)
                {
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    float b = Vector3.Dot(d1, d2);
                    float denom = a * e - b * b;
                    s = denom != 0f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f)
                    {
                        t = 0f;
                        s = Mathf.Clamp01(-c / a);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = Mathf.Clamp01((b - c) / a);
                    }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).sqrMagnitude;
        }

        // Distance from a segment to an oriented box, by alternating projections in the box's frame.
        private static float SegmentBoxDistance(Vector3 a, Vector3 b, Shape box)
        {
            Quaternion inv = Quaternion.Inverse(box.q);
            Vector3 la = inv * (a - box.a);
            Vector3 lb = inv * (b - box.a);
            Vector3 d = lb - la;
            float len = Vector3.Dot(d, d);
            float t = 0.5f;
            Vector3 p = la;
            Vector3 k = la;
            // Eight rounds at most; the returned gap runs from a point on the segment to its
            // nearest box point, so it never falls below the true distance and may stay above it,
            // letting a bare graze that the engine reports go unseen.
            for (int i = 0; i < 8; i++)
            {
                p = la + d * t;
                k = new Vector3(Mathf.Clamp(p.x, -box.half.x, box.half.x), Mathf.Clamp(p.y, -box.half.y, box.half.y), Mathf.Clamp(p.z, -box.half.z, box.half.z));
                if (len <= 1e-8f)
                {
                    break;
                }
                t = Mathf.Clamp01(Vector3.Dot(k - la, d) / len);
            }
            return (p - k).magnitude;
        }
    }
}
