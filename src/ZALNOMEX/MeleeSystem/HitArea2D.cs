using System;
using UnityEngine;

namespace ZALNOMEX.MeleeSystem
{
    /// <summary>
    ///     Hit area in 2D space
    ///     For creating areas and check hits on them.
    /// </summary>
    [Serializable]
    public class HitArea2D
    {
        /// <summary>
        ///     Type of area
        /// </summary>
        public CastType2D castType;

        /// <summary>
        ///     Offset relatively owner of area
        /// </summary>
        public Vector2 offset;

        /// <summary>
        ///     Size of area
        /// </summary>
        public Vector2 size;

        /// <summary>
        ///     angle of area
        /// </summary>
        [Range(0, 180f)]
        public float angle;

        /// <summary>
        ///     radius of area
        /// </summary>
        public float radius;

        /// <summary>
        ///     Vector of comparing with area movement
        /// </summary>
        public Vector2 direction;

        /// <summary>
        /// World position of the area at the previous step. The next sweep starts here.
        /// </summary>
        private Vector2 lastPosition;

        /// <summary>
        ///     Update hit area position
        /// </summary>
        /// <param name="transform">owner transform</param>
        public void UpdatePosition(Transform transform)
        {
            lastPosition = transform.TransformPoint(offset);
        }


        /// <summary>
        ///     get hits on object by area
        /// </summary>
        /// <param name="timeDelta">time, that needed for calc speed</param>
        /// <param name="transform">owner transform</param>
        /// <param name="calcDirection">calculate final hit speed</param>
        /// <param name="maxDeviation">maximum deviation for comparing direction</param>
        /// <param name="mask">layers mask for checking</param>
        /// <param name="minDepth">start filter depth</param>
        /// <param name="maxDepth">end filter depth</param>
        /// <param name="data">Data for hits</param>
        /// <param name="hits">Objects what hitted</param>
        /// <returns>true if hitted somethind</returns>
        public bool GetHits(float timeDelta, Transform transform, bool calcDirection, float maxDeviation, LayerMask mask, float minDepth, float maxDepth, out AreaData2D data, out RaycastHit2D[] hits)
        {
            // The sweep runs from lastPosition to the current position. Direction and distance
            // come from that offset.
            data = GetAreaData(transform, timeDelta);

            hits = GetHits(transform, data.lastPosition, data.direction, data.distance, mask, minDepth, maxDepth);

            // Updated before the early return, so the next sweep starts from here even when
            // nothing was hit.
            lastPosition = data.position;

            if (hits == null || hits.Length < 1)
            {
                return false;
            }

            if (calcDirection)
            {
                // Clamped to [Epsilon, 1] so the division below never divides by zero.
                if (maxDeviation < float.Epsilon)
                {
                    maxDeviation = float.Epsilon;
                }

                if (maxDeviation > 1f)
                {
                    maxDeviation = 1f;
                }

                var globalDirection = transform.TransformDirection(direction.normalized);

                data.scalarDirection = Vector2.Dot(data.direction, globalDirection);
                // Scales the hit by how well the motion matches the area direction. With
                // maxDeviation 0.5: dot 1 gives 1, dot 0.75 gives 0.5, and dot 0.5 or less gives
                // 0. With maxDeviation 1, any motion with a forward component counts, scaled
                // linearly.
                data.directionMultiplier = Mathf.Clamp01((data.scalarDirection - (1f - maxDeviation)) / maxDeviation);
            }
            else
            {
                data.directionMultiplier = 1f;
            }

            return true;
        }

        /// <summary>
        ///     Get area data without check hits
        /// </summary>
        /// <param name="transform">owner transform</param>
        /// <param name="timeDelta">time, that needed for calc speed</param>
        /// <returns>area data</returns>
        public AreaData2D GetAreaData(Transform transform, float timeDelta)
        {
            Vector2 newPosition = transform.TransformPoint(offset);
            // If the area has not moved, the offset is zero, so distance is 0 and direction is a
            // zero vector. The cast then only tests the shape where it stands.
            var offsetPos = newPosition - lastPosition;

            return new AreaData2D
            {
                deltaTime = timeDelta,
                position = newPosition,
                lastPosition = lastPosition,
                distance = offsetPos.magnitude,
                direction = offsetPos.normalized
            };
        }

        /// <summary>
        /// Returns null for an unknown cast type. The caller treats null the same as no hits.
        /// </summary>
        private RaycastHit2D[] GetHits(Transform transform, Vector2 position, Vector2 direction, float distance, LayerMask layer, float minDepth, float maxDepth)
        {
            switch (castType)
            {
                case CastType2D.Point:
                    return Physics2D.RaycastAll(position, direction, distance, layer, minDepth, maxDepth);
                case CastType2D.Circle:
                    return Physics2D.CircleCastAll(position, radius, direction, distance, layer, minDepth, maxDepth);
                case CastType2D.Capsule:
                    // The capsule is always oriented vertically before the angle is applied.
                    return Physics2D.CapsuleCastAll(position, size, CapsuleDirection2D.Vertical, RelativeAngle(transform, angle), direction, distance, layer, minDepth, maxDepth);
                case CastType2D.Box:
                    return Physics2D.BoxCastAll(position, size, RelativeAngle(transform, angle), direction, distance, layer, minDepth, maxDepth);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Converts the local angle in degrees into a world angle using the owner's rotation and
        /// scale. Example: an owner rotated 90° with angle 0 gives 90. Angle 30 on an owner with
        /// negative X scale gives -30.
        /// </summary>
        private float RelativeAngle(Transform transform, float angle)
        {
            angle = -angle * Mathf.Deg2Rad;

            var end2D = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));

            end2D = transform.TransformVector(end2D);
            end2D.Normalize();

            var newAngle = Mathf.Sign(-end2D.x) * Mathf.Acos(end2D.y);

            return (newAngle * Mathf.Rad2Deg);
        }
    }
}
