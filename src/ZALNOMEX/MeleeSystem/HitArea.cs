/*
 * Sweeps a shape from where its offset point was at the last step to where it is now, and reports
 * what the sweep crossed. UpdatePosition records the world start point, GetAreaData measures the
 * move without changing that point, and GetHits casts along the move and then advances the start
 * point itself. GetHits can also weigh how closely the move follows a chosen local direction.
 * UpdatePosition should run before the first sweep, because the start point begins at the world
 * origin.
 */
using UnityEngine;

namespace ZALNOMEX.MeleeSystem
{
    [System.Serializable]
    public class HitArea
    {
        public CastType castType;
        public Vector3 offset = Vector3.zero;

        [SerializeField]
        private Vector3 size = Vector3.zero;
        /// <summary>
        /// halfExtents and offset2 are two names for the one stored size vector, so setting either
        /// one changes both. Box reads it as half extents, and Capsule reads it as the local second
        /// end point.
        /// </summary>
        public Vector3 halfExtents
        {
            get => size;
            set => size = value;
        }

        public Vector3 offset2
        {
            get => size;
            set => size = value;
        }

        /// <summary>
        /// Euler angles in degrees, applied on top of the transform's rotation, and used only by
        /// Box casts.
        /// </summary>
        public Vector3 orientation = Vector3.zero;
        public float radius = 0f;

        /// <summary>
        /// The local direction the move is compared with when calcDirection is on. It is normalized
        /// on use, so its length does not matter.
        /// </summary>
        public Vector3 direction;

        /// <summary>
        /// The world-space start of the next sweep.
        /// </summary>
        private Vector3 lastPosition = Vector3.zero;
        public void UpdatePosition(Transform transform)
        {
            lastPosition = transform.TransformPoint(offset);
        }

        [System.Obsolete("GetHits(Transform, bool, float, LayerMask, out AreaData, out RaycastHit[]) is deprecated and may be removed in future versions, please use GetHits(float, Transform, bool, float, LayerMask, out AreaData, out RaycastHit[]) instead of this")]
        public bool GetHits(Transform transform, bool calcDirection, float maxDeviation, LayerMask mask, out AreaData data, out RaycastHit[] hits)
        {
            return GetHits(Time.deltaTime, transform, calcDirection, maxDeviation, mask, out data, out hits);
        }
        
        /// <summary>
        /// Returns false when nothing is hit, and directionMultiplier then stays at 0. The start
        /// point moves to the current position either way.
        /// </summary>
        public bool GetHits(float timeDelta, Transform transform, bool calcDirection, float maxDeviation, LayerMask mask, out AreaData data, out RaycastHit[] hits)
        {
            data = GetAreaData(transform, timeDelta);

            hits = GetHits(transform, data.lastPosition, data.direction, data.distance, mask);
            lastPosition = data.position;
            if (hits == null || hits.Length < 1) return false;

            if (calcDirection)
            {
                // Clamping into (0, 1] keeps the division below from ever dividing by zero.
                if (maxDeviation < float.Epsilon) maxDeviation = float.Epsilon;
                if (maxDeviation > 1f) maxDeviation = 1f;
                
                var thisDirection = transform.TransformDirection(direction.normalized);
                
                data.scalarDirection = Vector3.Dot(data.direction, thisDirection);
                
                // With maxDeviation 0.5, a dot of 0.75 gives (0.75 - 0.5) / 0.5 = 0.5, and any dot
                // of 0.5 or less gives 0. With maxDeviation 1, a sideways move (dot 0) or any
                // backward move gives 0.
                data.directionMultiplier = Mathf.Clamp01((data.scalarDirection - (1 - maxDeviation)) / maxDeviation);
            }
            else data.directionMultiplier = 1f;

            return true;
        }

        [System.Obsolete("GetAreaData(Transform) is deprecated and may be removed in future versions, please use GetAreaData(Transform, float) instead of this")]
        public AreaData GetAreaData(Transform transform)
        {
            return GetAreaData(transform, Time.deltaTime);
        }
        
        /// <summary>
        /// If the point has not moved, distance is 0 and direction is the zero vector.
        /// </summary>
        public AreaData GetAreaData(Transform transform, float timeDelta)
        {
            Vector3 position = transform.TransformPoint(offset);
            Vector3 vectorToNewPosition = position - lastPosition;
            
            return new AreaData()
            {
                deltaTime         = timeDelta,
                position          = position,
                lastPosition      = lastPosition,
                distance          = vectorToNewPosition.magnitude,
                direction         = vectorToNewPosition.normalized
            };
        }

        /// <summary>
        /// Casts from the previous point along the move, so it finds colliders crossed between two
        /// steps, not only ones at the current point.
        /// </summary>
        private RaycastHit[] GetHits(Transform transform, Vector3 position, Vector3 direction, float distance, LayerMask layer)
        {
            switch (castType)
            {
                case CastType.Point:
                    return Physics.RaycastAll(position, direction, distance, layer);
                case CastType.Sphere:
                    return Physics.SphereCastAll(position, radius, direction, distance, layer);
                case CastType.Capsule:
                    // The capsule runs from the offset point to offset2, both taken in the
                    // transform's local space; offset2 is taken back by the same move as the start.
                    return Physics.CapsuleCastAll(position, transform.TransformPoint(offset2) - transform.TransformPoint(offset) + position, radius, direction, distance, layer);
                case CastType.Box:
                    return Physics.BoxCastAll(position, size, direction, transform.rotation * Quaternion.Euler(orientation), distance, layer);
                // A null result is treated as no hits by GetHits.
                default:
                    return null;
            }
        }
    }
}
