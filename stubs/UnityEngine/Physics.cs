// Stand-in for the Unity engine, written for this project: not the engine.
// Bodies and colliders, and physics queries that test enabled colliders by their world bounds
// (axis-aligned boxes). Bodies move by their velocity in Engine's physics step; there is no gravity,
// no collision response and no overlap detection: the host sends trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange,
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity { get; set; }
        public float mass { get; set; } = 1;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }

        /// <summary>Kept with the transform's rotation.</summary>
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>Changes the velocity at once: a force over one fixed step, an impulse over the mass.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // isKinematic is not checked here, so forces also change a kinematic body's velocity,
            // while Unity ignores forces on kinematic bodies; with Force mode, mass 2 and
            // fixedDeltaTime 0.02, a force of 10 adds 0.1 to the velocity at once.
            switch (mode)
            {
                case ForceMode.Force: linearVelocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: linearVelocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: linearVelocity += force / mass; break;
                default: linearVelocity += force; break;
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity { get; set; }
    }

    public class PhysicsMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The collider's box in its own space: centre and size.</summary>
        internal virtual (Vector3 center, Vector3 size) LocalBox => (Vector3.zero, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override (Vector3, Vector3) LocalBox => (center, size);
    }

    /// <summary>Upright along its local y axis.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        internal override (Vector3, Vector3) LocalBox => (center, new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius));
    }

    public class Collider2D : Behaviour
    {
        internal virtual (Vector2 offset, Vector2 size) LocalBox => (Vector2.zero, Vector2.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        internal override (Vector2, Vector2) LocalBox => (offset, size);
    }

    /// <summary>Built by the host for OnCollisionStay/Exit: the other object and its body.</summary>
    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        /// <summary>
        /// The body is looked up only on the other object itself, while Unity gives the body the
        /// hit collider is attached to, which can sit on a parent.
        /// </summary>
        public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
        /// <summary>
        /// This is the first Collider on the other object, while Unity reports the collider that
        /// was actually touched.
        /// </summary>
        public Collider collider => gameObject.GetComponent<Collider>();
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>
        /// This is always the collider's own transform, while Unity gives the transform of the hit
        /// collider's attached body when there is one.
        /// </summary>
        public Transform transform => collider == null ? null : collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public enum CapsuleDirection2D
    {
        Vertical,
        Horizontal,
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Any(c =>
            {
                var (min, max) = Bounds(c.transform, c.LocalBox.center, c.LocalBox.size);
                return (Vector3.Max(min, Vector3.Min(position, max)) - position).sqrMagnitude <= radius * radius;
            });

        /// <summary>The nearest hit; a collider that holds the ray's origin is skipped.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, Vector3.zero, Vector3.zero, true, direction, maxDistance, layerMask);

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, -Vector3.one * radius, Vector3.one * radius, false, direction, maxDistance, layerMask);

        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(point1, Vector3.Min(Vector3.zero, point2 - point1) - Vector3.one * radius,
                Vector3.Max(Vector3.zero, point2 - point1) + Vector3.one * radius, false, direction, maxDistance, layerMask);

        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var extents = Extents(orientation, halfExtents);
            return Cast(center, -extents, extents, false, direction, maxDistance, layerMask);
        }

        static RaycastHit[] Cast(Vector3 origin, Vector3 low, Vector3 high, bool isRay, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            var unit = direction.normalized;
            foreach (var collider in Colliders(layerMask))
            {
                var (min, max) = Bounds(collider.transform, collider.LocalBox.center, collider.LocalBox.size);
                if (Sweep(origin, low, high, isRay, unit, maxDistance, min, max, out float distance))
                    hits.Add(new RaycastHit { collider = collider, distance = distance, point = Contact(origin, unit, distance, isRay, min, max) });
            }
            return hits.ToArray();
        }

        static IEnumerable<Collider> Colliders(int layerMask) =>
            Engine.ActiveObjects().Where(go => (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled);

        /// <summary>The world axis-aligned box around a local box's eight corners.</summary>
        internal static (Vector3 min, Vector3 max) Bounds(Transform transform, Vector3 center, Vector3 size)
        {
            Vector3 min = Vector3.one * float.PositiveInfinity, max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = transform.TransformPoint(center + Vector3.Scale(size / 2,
                    new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
                min = Vector3.Min(min, corner);
                max = Vector3.Max(max, corner);
            }
            return (min, max);
        }

        /// <summary>Half extents of the axis-aligned box around a rotated box.</summary>
        internal static Vector3 Extents(Quaternion rotation, Vector3 halfExtents)
        {
            Vector3 x = rotation * new Vector3(halfExtents.x, 0, 0), y = rotation * new Vector3(0, halfExtents.y, 0), z = rotation * new Vector3(0, 0, halfExtents.z);
            return new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
        }

        /// <summary>
        /// Sweeps a box [origin + low, origin + high] along a unit direction against the box [min, max].
        /// A shape that overlaps at the start hits at distance 0; a ray whose origin is inside misses.
        /// </summary>
        internal static bool Sweep(Vector3 origin, Vector3 low, Vector3 high, bool isRay, Vector3 direction, float maxDistance, Vector3 min, Vector3 max, out float distance)
        {
            distance = 0;
            Vector3 lo = min - high, hi = max - low;
            bool inside = true;
            for (int i = 0; i < 3; i++) inside &= origin[i] >= lo[i] && origin[i] <= hi[i];
            if (inside) return !isRay;
            float enter = 0, exit = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(direction[i]) < 1e-8f)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - origin[i]) / direction[i], t2 = (hi[i] - origin[i]) / direction[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
                if (enter > exit) return false;
            }
            distance = enter;
            return true;
        }

        internal static Vector3 Contact(Vector3 origin, Vector3 direction, float distance, bool isRay, Vector3 min, Vector3 max)
        {
            var point = origin + direction * distance;
            return isRay ? point : Vector3.Max(min, Vector3.Min(point, max));
        }
    }

    /// <summary>2D queries in the xy plane; minDepth and maxDepth filter colliders by their z.</summary>
    public static class Physics2D
    {
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            Cast(origin, Vector2.zero, direction, distance, layerMask, minDepth, maxDepth);

        /// <summary>
        /// The circle is swept as a square of side 2 * radius, so hits near its corners count,
        /// while Unity sweeps the true circle.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            Cast(origin, Vector2.one * radius, direction, distance, layerMask, minDepth, maxDepth);

        /// <summary>
        /// capsuleDirection is ignored and the capsule is swept as its whole size box, so its
        /// rounded ends count as solid corners, while Unity sweeps the true capsule shape.
        /// </summary>
        public static RaycastHit2D[] CapsuleCastAll(Vector2 origin, Vector2 size, CapsuleDirection2D capsuleDirection, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            BoxCastAll(origin, size, angle, direction, distance, layerMask, minDepth, maxDepth);

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            Cast(origin, Physics.Extents(Quaternion.Euler(0, 0, angle), size / 2), direction, distance, layerMask, minDepth, maxDepth);

        /// <summary>As in 2D physics, a query that starts inside a collider reports it at distance 0.</summary>
        static RaycastHit2D[] Cast(Vector2 origin, Vector2 extents, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            var hits = new List<RaycastHit2D>();
            Vector3 high = extents, unit = direction.normalized;
            var colliders = Engine.ActiveObjects().Where(go => (layerMask & (1 << go.layer)) != 0 && go.transform.position.z >= minDepth && go.transform.position.z <= maxDepth)
                .SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled);
            foreach (var collider in colliders)
            {
                var (min, max) = Physics.Bounds(collider.transform, collider.LocalBox.offset, collider.LocalBox.size);
                min.z = -1;
                max.z = 1;
                if (Physics.Sweep(origin, -high, high, false, unit, distance, min, max, out float at))
                    hits.Add(new RaycastHit2D { collider = collider, distance = at, point = Physics.Contact(origin, unit, at, false, min, max) });
            }
            return hits.ToArray();
        }
    }
}
