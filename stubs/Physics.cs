// Stand-in for the Unity engine's physics: UnityEngine.Rigidbody, Collider, SphereCollider, CapsuleCollider,
// BoxCollider, Collision, RaycastHit, Physics, LayerMask and ForceMode (plain, for running the game's scripts on .NET):
// bodies move by their velocity with gravity, rest on static colliders, and overlaps send trigger/collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has Force and VelocityChange; this stub defines only Acceleration and
    /// Impulse, with the same numeric values Unity gives those two.
    /// </summary>
    public enum ForceMode { Acceleration = 5, Impulse = 1 }

    public class Rigidbody : Component
    {
        [SerializeField] float massValue = 1f;
        [SerializeField] float angularDragValue = 0.05f;
        [SerializeField] bool useGravityValue = true;
        [SerializeField] bool isKinematicValue;

        Vector3 acceleration, velocityChange;
        bool hasMovePosition, hasMoveRotation;
        Vector3 movePosition;
        Quaternion moveRotation;

        public float mass { get => massValue; set => massValue = Mathf.Max(value, 1e-7f); }
        public bool useGravity { get => useGravityValue; set => useGravityValue = value; }
        public bool isKinematic { get => isKinematicValue; set => isKinematicValue = value; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        // Applied at the next physics step.
        public void AddForce(Vector3 f, ForceMode mode)
        {
            // Unity's AddForce has a default mode, Force; here the mode must always be passed, and
            // Force cannot be used.
            switch (mode)
            {
                case ForceMode.Acceleration: acceleration += f; break;
                case ForceMode.Impulse: velocityChange += f / mass; break;
            }
        }

        // Moves the body to the position at the next physics step.
        public void MovePosition(Vector3 p)
        {
            movePosition = p;
            hasMovePosition = true;
        }

        public void MoveRotation(Quaternion r)
        {
            moveRotation = r;
            hasMoveRotation = true;
        }

        internal void Integrate(float dt)
        {
            if (hasMovePosition)
                transform.position = movePosition;
            if (hasMoveRotation)
                transform.rotation = moveRotation;
            hasMovePosition = hasMoveRotation = false;
            if (!isKinematic)
            {
                // Unity also applies linear drag to velocity; this stub has no linear drag, only
                // angular drag, and collisions here never add spin.
                Vector3 v = velocity + velocityChange + acceleration * dt;
                if (useGravity)
                    v += Physics.gravity * dt;
                velocity = v;
                angularVelocity *= Mathf.Max(0f, 1f - angularDragValue * dt);
                transform.position += velocity * dt;
                float w = angularVelocity.magnitude;
                if (w > 1e-6f)
                    transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
            }
            acceleration = velocityChange = Vector3.zero;
        }
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool enabledValue = true;
        [SerializeField] bool isTriggerValue;

        public bool enabled { get => enabledValue; set => enabledValue = value; }
        public bool isTrigger { get => isTriggerValue; set => isTriggerValue = value; }

        // The Rigidbody on this object or the nearest one above it.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }

        internal float MaxScale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        // Sphere and capsule: a segment swept by a radius, in world space.
        internal virtual bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = Vector3.zero;
            r = 0f;
            return false;
        }

        // The distance along the ray where it enters this collider, if it does (not from inside).
        internal abstract bool Ray(Vector3 origin, Vector3 dir, out float t);
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 centerValue;
        [SerializeField] float radiusValue = 0.5f;

        public Vector3 center { get => centerValue; set => centerValue = value; }
        public float radius { get => radiusValue; set => radiusValue = value; }

        internal override bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = transform.TransformPoint(centerValue);
            r = radiusValue * MaxScale;
            return true;
        }

        internal override bool Ray(Vector3 origin, Vector3 dir, out float t)
        {
            Segment(out Vector3 c, out _, out float r);
            return Physics.RaySphere(origin, dir, c, r, out t);
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] Vector3 centerValue;
        [SerializeField] float radiusValue = 0.5f;
        [SerializeField] float heightValue = 2f;

        public Vector3 center { get => centerValue; set => centerValue = value; }
        public float radius { get => radiusValue; set => radiusValue = value; }
        public float height { get => heightValue; set => heightValue = value; }

        // Along the local y axis.
        internal override bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            float axisScale = Mathf.Abs(transform.lossyScale.y);
            r = radiusValue * MaxScale;
            float half = Mathf.Max(0f, heightValue * axisScale * 0.5f - r);
            // Unity's CapsuleCollider has a direction property that picks the X, Y or Z axis; this
            // stub has none and always uses the local Y axis.
            Vector3 c = transform.TransformPoint(centerValue), w = transform.rotation * Vector3.up;
            a = c - w * half;
            b = c + w * half;
            return true;
        }

        internal override bool Ray(Vector3 origin, Vector3 dir, out float t)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            t = float.PositiveInfinity;
            if ((origin - Physics.ClosestOnSegment(a, b, origin)).sqrMagnitude < r * r)
                return false;
            if (Physics.RaySphere(origin, dir, a, r, out float ta)) t = ta;
            if (Physics.RaySphere(origin, dir, b, r, out float tb) && tb < t) t = tb;
            // the side: distance to the axis line equals r
            Vector3 axis = b - a;
            float len = axis.magnitude;
            if (len > 1e-6f)
            {
                axis /= len;
                Vector3 o = origin - a, d = dir - axis * Vector3.Dot(dir, axis), oo = o - axis * Vector3.Dot(o, axis);
                float qa = Vector3.Dot(d, d), qb = 2f * Vector3.Dot(oo, d), qc = Vector3.Dot(oo, oo) - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-9f && disc >= 0f)
                {
                    float tc = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
                    float along = Vector3.Dot(o + dir * tc, axis);
                    if (tc >= 0f && along >= 0f && along <= len && tc < t)
                        t = tc;
                }
            }
            return !float.IsPositiveInfinity(t);
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 centerValue;
        [SerializeField] Vector3 sizeValue = Vector3.one;

        public Vector3 center { get => centerValue; set => centerValue = value; }
        public Vector3 size { get => sizeValue; set => sizeValue = value; }

        internal Vector3 WorldCenter => transform.TransformPoint(centerValue);
        internal Vector3 Half
        {
            get
            {
                Vector3 s = Vector3.Scale(sizeValue, transform.lossyScale) * 0.5f;
                return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        internal Vector3 ToLocal(Vector3 p) => Quaternion.Inverse(transform.rotation) * (p - WorldCenter);

        internal Vector3 Clamp(Vector3 local)
        {
            Vector3 h = Half;
            return new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
        }

        internal override bool Ray(Vector3 origin, Vector3 dir, out float t)
        {
            Vector3 o = ToLocal(origin), d = Quaternion.Inverse(transform.rotation) * dir, h = Half;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < -hi || oi > hi)
                    {
                        t = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                float near = Mathf.Min(t1, t2);
                if (near > tmin)
                {
                    tmin = near;
                    axis = i;
                }
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            t = tmin;
            return axis >= 0 && tmin >= 0f && tmin <= tmax;
        }
    }

    public class Collision
    {
        internal Collision(Collider other)
        {
            collider = other;
        }

        /// <summary>
        /// Unity's Collision also exposes collider, rigidbody, transform, contacts and
        /// relativeVelocity; this stub keeps the collider private and exposes only gameObject.
        /// </summary>
        readonly Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    /// <summary>
    /// Unity's RaycastHit carries point, normal, distance and collider; this one is empty, so
    /// Raycast reports only whether something was hit.
    /// </summary>
    public struct RaycastHit { }

    public struct LayerMask
    {
        // Layer names by index; the rest are unnamed.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Ground" };

        /// <summary>
        /// Layer names come from this fixed table, whereas Unity reads them from the project's
        /// layer settings.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>
        /// Unity lets Physics.gravity be set; here it can only be read.
        /// </summary>
        public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            touching.Clear();
        }

        // Whether the ray enters a collider (trigger or not) on the layers of the mask within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f)
                return false;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                if (c.Ray(origin, dir, out float t) && t <= maxDistance)
                    return true;
            }
            return false;
        }

        static List<Collider> LiveColliders() =>
            EngineHost.SceneComponents<Collider>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToList();

        // One fixed step: move the bodies, rest them on static colliders, then send the trigger and collision
        // messages of the pairs that touch.
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in EngineHost.SceneComponents<Rigidbody>().Where(r => !r.destroyed && r.gameObject.activeInHierarchy).ToList())
                rb.Integrate(dt);

            List<Collider> colliders = LiveColliders();
            List<(Collider c, Rigidbody rb)> all = colliders.Select(c => (c, c.attachedRigidbody)).ToList();
            foreach ((Collider c, Rigidbody rb) in all)
            {
                // Dynamic bodies are pushed out only of colliders that have no rigidbody, so
                // unlike Unity two rigidbodies never push each other apart. A hit removes only the
                // velocity into the surface, with none of the friction that Unity's default
                // physics material applies.
                if (rb == null || rb.isKinematic || c.isTrigger)
                    continue;
                foreach ((Collider s, Rigidbody srb) in all)
                    if (srb == null && !s.isTrigger && Contact(c, s, out Vector3 n, out float depth) && depth > 0f)
                    {
                        rb.transform.position += n * depth;
                        float into = Vector3.Dot(rb.velocity, n);
                        if (into < 0f)
                            rb.velocity -= n * into;
                    }
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    (Collider a, Rigidbody ra) = all[i];
                    (Collider b, Rigidbody rb) = all[j];
                    if ((ra == null && rb == null) || ra == rb)
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
                    if ((trigger || dynamic) && Contact(a, b, out _, out _))
                    {
                        (Collider, Collider) pair = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                        now.Add(pair);
                        Notify(pair, touching.Contains(pair) ? "Stay" : "Enter");
                    }
                }
            foreach ((Collider, Collider) pair in touching)
                if (!now.Contains(pair) && Alive(pair.Item1) && Alive(pair.Item2))
                    Notify(pair, "Exit");
            touching = now;
        }

        static bool Alive(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.InScene;

        // Each side gets the message about the other: OnTrigger*(Collider) if either is a trigger, else
        // OnCollision*(Collision). Scripts receive them even when disabled, as in Unity.
        static void Notify((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            foreach ((Collider self, Collider other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>())
                    if (mb.awoken && !mb.destroyed && self.gameObject.activeInHierarchy)
                        EngineHost.Send(mb, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? (object)other : new Collision(other));
        }

        // Shapes this close count as touching, so a body resting on the ground stays in contact.
        const float Skin = 1e-3f;

        // Whether two colliders touch; if so the normal (pointing from b to a) and the depth to push a out of b
        // (negative when they only touch within the skin). Two boxes are never tested: no box collider has a rigidbody.
        internal static bool Contact(Collider a, Collider b, out Vector3 normal, out float depth)
        {
            normal = Vector3.up;
            depth = 0f;
            bool sa = a.Segment(out Vector3 a0, out Vector3 a1, out float ar), sb = b.Segment(out Vector3 b0, out Vector3 b1, out float br);
            if (sa && sb)
            {
                ClosestBetweenSegments(a0, a1, b0, b1, out Vector3 pa, out Vector3 pb);
                return Separate(pa - pb, ar + br, out normal, out depth);
            }
            if (sa || sb)
            {
                bool aIsBox = !sa;
                BoxCollider box = (BoxCollider)(aIsBox ? a : b);
                bool hit = SegmentBox(aIsBox ? b0 : a0, aIsBox ? b1 : a1, aIsBox ? br : ar, box, out normal, out depth);
                if (aIsBox)
                    normal = -normal;
                return hit;
            }
            // Two box colliders never touch here, while Unity collides boxes with each other.
            return false;
        }

        static bool Separate(Vector3 d, float radius, out Vector3 normal, out float depth)
        {
            float dist = d.magnitude;
            normal = dist > 1e-6f ? d / dist : Vector3.up;
            depth = radius - dist;
            return dist < radius + Skin;
        }

        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        static void ClosestBetweenSegments(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            float s, t;
            if (a < 1e-12f && e < 1e-12f)
                s = t = 0f;
            else if (a < 1e-12f)
            {
                s = 0f;
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-12f)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }

        // A swept sphere against a box: the normal points from the box to the segment.
        static bool SegmentBox(Vector3 a, Vector3 b, float r, BoxCollider box, out Vector3 normal, out float depth)
        {
            Vector3 la = box.ToLocal(a), lb = box.ToLocal(b);
            Vector3 onSeg = (la + lb) * 0.5f, onBox = box.Clamp(onSeg);
            for (int i = 0; i < 20; i++)
            {
                onSeg = ClosestOnSegment(la, lb, onBox);
                onBox = box.Clamp(onSeg);
            }
            Vector3 d = onSeg - onBox;
            if (d.sqrMagnitude > 1e-12f)
            {
                bool hit = Separate(d, r, out Vector3 n, out depth);
                normal = box.transform.rotation * n;
                return hit;
            }
            // the segment reaches inside: out through the nearest face
            Vector3 h = box.Half;
            float[] pen = { h.x - Mathf.Abs(onSeg.x), h.y - Mathf.Abs(onSeg.y), h.z - Mathf.Abs(onSeg.z) };
            int axis = pen[1] <= pen[0] && pen[1] <= pen[2] ? 1 : pen[0] <= pen[2] ? 0 : 2;
            float sign = (axis == 0 ? onSeg.x : axis == 1 ? onSeg.y : onSeg.z) >= 0f ? 1f : -1f;
            Vector3 local = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            normal = box.transform.rotation * (local * sign);
            depth = pen[axis] + r;
            return true;
        }

        internal static bool RaySphere(Vector3 origin, Vector3 dir, Vector3 c, float r, out float t)
        {
            Vector3 o = origin - c;
            float b = Vector3.Dot(o, dir), cc = Vector3.Dot(o, o) - r * r, disc = b * b - cc;
            t = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
            return cc > 0f && disc >= 0f && t >= 0f;
        }
    }
}
