// Stand-in for the Unity engine: plain physics. Rigidbodies integrate velocity and gravity each
// fixed step and are pushed out of static colliders; colliders are world-space boxes (AABBs)
// that send trigger/collision messages and answer ray and sphere casts. Joints hold values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        internal Vector3 dv, dw;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7;
        /// <summary>
        /// This value is only stored: Step pushes a body out of a solid by its full depth in one
        /// step, while Unity limits that speed by this value.
        /// </summary>
        public float maxDepenetrationVelocity { get; set; } = 1e10f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        /// <summary>
        /// This value is only stored: a spinning body turns about its transform's origin, where
        /// Unity turns it about this point.
        /// </summary>
        public Vector3 centerOfMass { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        // Applied at the next fixed step, as in Unity.
        static Vector3 Change(Vector3 f, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return f * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f * (1 / mass);
                default: return f;
            }
        }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) dv += Change(force, mode, mass); }
        // Torque over a unit inertia scaled by mass.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) dw += Change(torque, mode, mass); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentField)
                {
                    var rb = t.go.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        // World-space axis-aligned box of the local shape.
        internal void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 c, e;
            Shape(out c, out e);
            Transform t = transform;
            Vector3 s = t.lossyScale, w = t.TransformPoint(c);
            Quaternion r = t.rotation;
            Vector3 ax = r * new Vector3(e.x * s.x, 0, 0), ay = r * new Vector3(0, e.y * s.y, 0), az = r * new Vector3(0, 0, e.z * s.z);
            Vector3 h = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            min = w - h;
            max = w + h;
        }
        /// <summary>
        /// Every collider, spheres and capsules included, becomes the world-axis-aligned box around
        /// its shape, so rotated boxes grow and rounded edges become corners; Unity tests the exact
        /// shapes, so casts and contacts here can hit where Unity's would miss.
        /// </summary>
        internal virtual void Shape(out Vector3 center, out Vector3 extents) { center = Vector3.zero; extents = Vector3.one * 0.5f; }
        internal bool Live { get { return !destroyed && enabled && go.activeInHierarchy && !go.isAsset; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void Shape(out Vector3 c, out Vector3 e) { c = center; e = size * 0.5f; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// Box scales each axis of this box separately by lossyScale, whereas Unity scales a
        /// sphere's radius by the largest scale axis and keeps it round.
        /// </summary>
        internal override void Shape(out Vector3 c, out Vector3 e) { c = center; e = Vector3.one * radius; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public int direction { get; set; } = 1;
        internal override void Shape(out Vector3 c, out Vector3 e)
        {
            c = center;
            e = Vector3.one * radius;
            float h = Math.Max(height * 0.5f, radius);
            if (direction == 0) e.x = h; else if (direction == 1) e.y = h; else e.z = h;
        }
    }

    public class Collision
    {
        internal Collider m_Collider;
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider.attachedRigidbody; } }
        public GameObject gameObject { get { Rigidbody rb = rigidbody; return rb != null ? rb.gameObject : m_Collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    // One fixed layer table holding every layer the scripts name; 8 and 9 are the numbers Item.cs
    // and SquadMovement.cs use (equipped items ignore the owner's camera; dropped items are ground).
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "IgnoreSelf"; names[9] = "Ground"; names[10] = "SoundTrigger"; names[11] = "Stairs";
            names[12] = "GroundOnly"; names[13] = "Character";
        }
        int m_Mask;
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        const float Touch = 0.01f;

        internal static readonly Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        static List<T> All<T>() where T : Component
        {
            var l = new List<T>();
            foreach (GameObject go in Engine.live)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.comps) if (c is T t) l.Add(t);
            return l;
        }
        static int Depth(Transform t) { int d = 0; for (; t.parentField != null; t = t.parentField) d++; return d; }
        static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
        static Vector3 Unit(int i, float s) { return new Vector3(i == 0 ? s : 0, i == 1 ? s : 0, i == 2 ? s : 0); }
        static Vector3 Frozen(Vector3 v, RigidbodyConstraints c, int first)
        {
            if (((int)c & first) != 0) v.x = 0;
            if (((int)c & first << 1) != 0) v.y = 0;
            if (((int)c & first << 2) != 0) v.z = 0;
            return v;
        }
        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, float tol)
        {
            return amin.x <= bmax.x + tol && bmin.x <= amax.x + tol && amin.y <= bmax.y + tol && bmin.y <= amax.y + tol
                && amin.z <= bmax.z + tol && bmin.z <= amax.z + tol;
        }
        static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }
        class Shape { public Collider c; public Rigidbody rb; public bool dyn; public Transform root; public Vector3 min, max; }
        // Parts of one body, or of one ragdoll (bodies under the same root), or parent and child, never touch.
        static bool Related(Shape a, Shape b)
        {
            if (a.rb != null && ReferenceEquals(a.rb, b.rb)) return true;
            if (a.root != null && a.root == b.root) return true;
            return a.c.transform.IsChildOf(b.c.transform) || b.c.transform.IsChildOf(a.c.transform);
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Rigidbody> bodies = All<Rigidbody>();
            bodies.Sort((a, b) => Depth(a.transform) - Depth(b.transform));
            // Integrate every dynamic body in world space (poses taken first so parents do not carry children).
            var poses = new List<(Rigidbody, Vector3, Quaternion)>();
            foreach (Rigidbody rb in bodies)
            {
                Vector3 v = rb.velocity + rb.dv, w = rb.angularVelocity + rb.dw;
                rb.dv = rb.dw = Vector3.zero;
                if (rb.isKinematic) continue;
                if (rb.useGravity) v += gravity * dt;
                w *= Math.Max(0, 1 - rb.angularDrag * dt);
                v = Frozen(v, rb.constraints, 2);
                w = Frozen(w, rb.constraints, 16);
                if (w.magnitude > rb.maxAngularVelocity) w = w.normalized * rb.maxAngularVelocity;
                rb.velocity = v;
                rb.angularVelocity = w;
                Quaternion r = rb.rotation;
                if (w.sqrMagnitude > 0) r = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * r;
                poses.Add((rb, rb.position + v * dt, r));
            }
            foreach (var p in poses) { p.Item1.position = p.Item2; p.Item1.rotation = p.Item3; }

            // Push dynamic bodies out of static solids along the smallest penetration axis.
            var cs = new List<Shape>();
            foreach (Collider c in All<Collider>())
                if (c.enabled) { Rigidbody r = c.attachedRigidbody; cs.Add(new Shape { c = c, rb = r, dyn = Dynamic(r), root = r != null ? r.transform.root : null }); }
            foreach (Shape s in cs) s.c.Box(out s.min, out s.max);
            foreach (Shape a in cs)
            {
                if (a.c.isTrigger || !a.dyn) continue;
                foreach (Shape b in cs)
                {
                    // Only dynamic bodies are pushed out of non-dynamic solids; two dynamic bodies
                    // pass through each other and still get OnCollisionEnter, where Unity would
                    // push them apart.
                    if (b.c.isTrigger || b.dyn || !Overlap(a.min, a.max, b.min, b.max, 0) || Related(a, b)) continue;
                    int axis = -1;
                    float best = float.MaxValue, sign = 1;
                    for (int i = 0; i < 3; i++)
                    {
                        float up = Axis(b.max, i) - Axis(a.min, i), down = Axis(a.max, i) - Axis(b.min, i);
                        if (up < best) { best = up; axis = i; sign = 1; }
                        if (down < best) { best = down; axis = i; sign = -1; }
                    }
                    a.rb.position += Unit(axis, sign * best);
                    Vector3 v = a.rb.velocity;
                    // Only the part of the velocity that points into the surface is removed, with
                    // no friction or bounce, so a body keeps its full speed along a floor; Unity's
                    // default material applies friction.
                    if (Axis(v, axis) * sign < 0) a.rb.velocity = v - Unit(axis, Axis(v, axis));
                    foreach (Shape m in cs) if (ReferenceEquals(m.rb, a.rb)) m.c.Box(out m.min, out m.max);
                }
            }

            // Contacts: enter and exit messages.
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Shape a = cs[i], b = cs[j];
                    if (ReferenceEquals(a.rb, b.rb) || !Overlap(a.min, a.max, b.min, b.max, Touch)) continue;
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    if (!trigger && (!a.dyn && !b.dyn || Related(a, b))) continue;
                    now[(a.c, b.c)] = trigger;
                }
            var entered = new List<(Collider, Collider, bool)>();
            foreach (var p in now) if (!contacts.ContainsKey(p.Key)) entered.Add((p.Key.Item1, p.Key.Item2, p.Value));
            var exited = new List<(Collider, Collider, bool)>();
            foreach (var p in contacts)
                if (!now.ContainsKey(p.Key) && p.Key.Item1.Live && p.Key.Item2.Live) exited.Add((p.Key.Item1, p.Key.Item2, p.Value));
            contacts.Clear();
            foreach (var p in now) contacts[p.Key] = p.Value;
            foreach (var e in entered)
            {
                if (e.Item3) { Notify(e.Item1, "OnTriggerEnter", e.Item2); Notify(e.Item2, "OnTriggerEnter", e.Item1); }
                else { Notify(e.Item1, "OnCollisionEnter", new Collision { m_Collider = e.Item2 }); Notify(e.Item2, "OnCollisionEnter", new Collision { m_Collider = e.Item1 }); }
            }
            // Only trigger pairs get an exit message: when a solid contact ends, no
            // OnCollisionExit is sent, and no Stay message is sent for any pair, unlike Unity.
            foreach (var e in exited)
                if (e.Item3) { Notify(e.Item1, "OnTriggerExit", e.Item2); Notify(e.Item2, "OnTriggerExit", e.Item1); }
        }
        // To the scripts on the collider's GameObject and on its rigidbody's (disabled scripts too, as in Unity).
        static void Notify(Collider c, string message, object arg)
        {
            if (!c.Live) return;
            var targets = new List<GameObject> { c.gameObject };
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (Component m in go.comps.ToArray())
                    if (m is MonoBehaviour mb && mb.awoken && !mb.destroyed) Engine.Send(mb, message, arg);
        }

        // ---- queries over collider boxes ----
        // Triggers are hit too (queriesHitTriggers is on by default).
        static bool Hits(Collider c, int mask) { return c.enabled && (mask & (1 << c.gameObject.layer)) != 0; }
        // Slab test of a ray against the box grown by radius; a box the ray starts in is skipped, as in Unity.
        static bool Cast(Vector3 o, Vector3 d, float radius, float max, Collider c, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 mn, mx;
            c.Box(out mn, out mx);
            float tmin = 0, tmax = max;
            int axis = -1;
            float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = Axis(o, i), di = Axis(d, i), lo = Axis(mn, i) - radius, hi = Axis(mx, i) + radius;
                if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di, s = -1;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0) return false;
            Vector3 n = Unit(axis, sign);
            hit = new RaycastHit { m_Collider = c, distance = tmin, normal = n, point = o + d * tmin - n * radius };
            return true;
        }
        static List<RaycastHit> CastAll(Vector3 o, Vector3 d, float radius, float max, int mask)
        {
            var hits = new List<RaycastHit>();
            d = d.normalized;
            foreach (Collider c in All<Collider>())
                if (Hits(c, mask) && Cast(o, d, radius, max, c, out RaycastHit h)) hits.Add(h);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
        static bool First(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return CastAll(origin, direction, 0, maxDistance, layerMask).Count > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return First(CastAll(origin, direction, 0, maxDistance, layerMask), out hitInfo);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return First(CastAll(origin, direction, radius, maxDistance, layerMask), out hitInfo);
        }
    }

    // Joints hold their values; nothing is simulated.
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 axis { get; set; } = Vector3.right;
    }

    public struct JointSpring { public float spring, targetPosition; }

    public class HingeJoint : Joint
    {
        Quaternion? m_Rest;
        public JointSpring spring { get; set; }
        // Degrees turned about the axis since the first read, relative to the connected body.
        public float angle
        {
            get
            {
                Quaternion rel = connectedBody != null ? Quaternion.Inverse(connectedBody.rotation) * transform.rotation : transform.localRotation;
                if (m_Rest == null) m_Rest = rel;
                Quaternion d = Quaternion.Inverse(m_Rest.Value) * rel;
                Vector3 v = new Vector3(d.x, d.y, d.z);
                float a = 2 * Mathf.Atan2(v.magnitude, d.w) * Mathf.Rad2Deg;
                if (Vector3.Dot(v, axis) < 0) a = -a;
                return a > 180 ? a - 360 : a < -180 ? a + 360 : a;
            }
        }
    }
}
