// Stand-in for Unity's physics: nothing is simulated; colliders are shapes that ray and line queries
// test against, and rigidbodies keep the velocity that forces give them.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    // What OnCollisionEnter receives.
    public class Collision { }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Distance along a unit ray to where it enters the shape; a ray starting inside misses.
        internal abstract bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal);

        internal static float MaxAbs(float a, float b) { return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b)); }

        internal static bool Sphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            t = 0f;
            var oc = o - c;
            float b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - r * r, disc = b * b - cc;
            if (cc <= 0f || disc < 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            return t >= 0f;
        }

        internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            float len2 = ab.sqrMagnitude;
            return len2 < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        // The capsule is a cylinder around a..b capped by spheres: the first entry into any part wins.
        internal static bool Capsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t, out Vector3 normal)
        {
            t = float.PositiveInfinity;
            normal = Vector3.zero;
            if ((o - ClosestOnSegment(o, a, b)).sqrMagnitude <= r * r) return false;
            var ba = b - a;
            var oa = o - a;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
            float qa = baba - bard * bard, qb = baba * Vector3.Dot(d, oa) - baoa * bard;
            float qc = baba * oa.sqrMagnitude - baoa * baoa - r * r * baba, h = qb * qb - qa * qc;
            if (baba > 1e-12f && qa > 1e-12f && h >= 0f)
            {
                float tb = (-qb - Mathf.Sqrt(h)) / qa, y = baoa + tb * bard;
                if (tb >= 0f && y > 0f && y < baba) t = tb;
            }
            if (Sphere(o, d, a, r, out var ta) && ta < t) t = ta;
            if (Sphere(o, d, b, r, out var tc) && tc < t) t = tc;
            if (float.IsPositiveInfinity(t)) return false;
            var p = o + d * t;
            normal = (p - ClosestOnSegment(p, a, b)).normalized;
            return true;
        }

        internal static void CapsuleEnds(Transform tr, Vector3 center, float radius, float height, int axis, out Vector3 a, out Vector3 b, out float r)
        {
            var s = tr.lossyScale;
            r = radius * (axis == 0 ? MaxAbs(s.y, s.z) : axis == 1 ? MaxAbs(s.x, s.z) : MaxAbs(s.x, s.y));
            float half = Mathf.Max(height * 0.5f * Mathf.Abs(s[axis]) - r, 0f);
            var local = Vector3.zero;
            local[axis] = 1f;
            var c = tr.TransformPoint(center);
            var dir = tr.TransformDirection(local);
            a = c - dir * half;
            b = c + dir * half;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // Slab test in the box's local space; the local ray keeps world distances as its parameter.
        internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            var o = transform.InverseTransformPoint(origin);
            var d = transform.InverseTransformVector(direction);
            var e = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f;
            Vector3 lo = center - e, hi = center + e;
            if (o.x >= lo.x && o.x <= hi.x && o.y >= lo.y && o.y <= hi.y && o.z >= lo.z && o.z <= hi.z) return false;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            float side = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i], s = -1f;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                    s = 1f;
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                    side = s;
                }
                far = Mathf.Min(far, t2);
            }
            if (axis < 0 || near > far || near < 0f) return false;
            var n = Vector3.zero;
            n[axis] = side * Mathf.Sign(transform.lossyScale[axis]);
            distance = near;
            normal = transform.TransformDirection(n).normalized;
            return true;
        }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            CapsuleEnds(transform, center, radius, height, direction, out var a, out var b, out var r);
            return Capsule(origin, dir, a, b, r, out distance, out normal);
        }
    }

    // An upright capsule that Move carries without collision response; isGrounded comes from a short
    // probe down to the colliders below it.
    public sealed class CharacterController : Collider
    {
        const float skinWidth = 0.08f;

        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogError("CharacterController.Move called on inactive controller");
                return CollisionFlags.None;
            }
            // Move adds the whole motion to the position with no collision response, unlike Unity,
            // whose controller stops at colliders and slides along them; the only flag it can
            // return is Below, set by the ground probe after the move.
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            CapsuleEnds(transform, center, radius, height, 1, out var a, out var b, out var r);
            var bottom = a.y < b.y ? a : b;
            var c = (a + b) * 0.5f;
            isGrounded = Physics.Cast(c, Vector3.down, (c - bottom).magnitude + r + skinWidth, Physics.AllLayers, false, transform, out _);
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }

        internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            CapsuleEnds(transform, center, radius, height, 1, out var a, out var b, out var r);
            return Capsule(origin, dir, a, b, r, out distance, out normal);
        }
    }

    public sealed class Rigidbody : Component
    {
        /// <summary>
        /// Nothing here integrates velocity or applies gravity, unlike Unity's physics step, so
        /// velocity and useGravity never move the body; velocity changes only through AddForce or a
        /// direct set.
        /// </summary>
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        /// <summary>
        /// The position changes at once, unlike Unity, where MovePosition takes effect at the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, maxDistance, layerMask, HitsTriggers(queryTriggerInteraction), null, out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Linecast(start, end, out _, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var d = end - start;
            return Cast(start, d, d.magnitude, layerMask, HitsTriggers(queryTriggerInteraction), null, out hitInfo);
        }

        static bool HitsTriggers(QueryTriggerInteraction q)
        {
            return q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
        }

        // The nearest enabled collider on an active object in the mask, leaving out those under `ignore`.
        internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, bool triggers, Transform ignore, out RaycastHit hit)
        {
            hit = default;
            if (direction.sqrMagnitude < 1e-12f) return false;
            direction = direction.normalized;
            bool found = false;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !triggers) continue;
                if (ignore != null && c.transform.IsChildOf(ignore)) continue;
                if (!c.Intersect(origin, direction, out var t, out var n) || t > maxDistance) continue;
                maxDistance = t;
                hit = new RaycastHit { m_Collider = c, point = origin + direction * t, normal = n, distance = t };
                found = true;
            }
            return found;
        }
    }

    // Stepping a physics scene moves nothing here; the steps are only counted.
    public struct PhysicsScene
    {
        internal int handle;
        static readonly Dictionary<int, float> simulated = new Dictionary<int, float>();

        public bool IsValid() { return handle != 0; }

        public void Simulate(float step)
        {
            if (!IsValid()) return;
            simulated.TryGetValue(handle, out var total);
            simulated[handle] = total + step;
        }
    }

    public static class PhysicsSceneExtensions
    {
        public static PhysicsScene GetPhysicsScene(this Scene scene) { return new PhysicsScene { handle = scene.IsValid() ? scene.handle : 0 }; }
    }
}
