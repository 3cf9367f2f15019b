using System;
using UnityEngine;

namespace ZALNOMEX.MeleeSystem
{
    /// <summary>
    ///     Create shield for calc collision of hit areas and shield
    /// </summary>
    [Serializable]
    public class Shield2D
    {
        /// <summary>
        ///     Height of shield
        /// </summary>
        public float height;

        /// <summary>
        ///     Calc collision
        /// </summary>
        /// <param name="shieldRoot">transform of owner</param>
        /// <param name="source">start ray</param>
        /// <param name="target">end ray</param>
        /// <returns></returns>
        public bool IsBlocked(Transform shieldRoot, Vector2 source, Vector2 target)
        {
            // The shield is a segment of the given height, centred on shieldRoot along its local Y
            // axis.
            Vector2 point = default;
            var p1 = shieldRoot.TransformPoint(new Vector3(0, height * .5f, 0));
            var p2 = shieldRoot.TransformPoint(new Vector3(0, -height * .5f, 0));
            return IsIntersects(source, target, p1, p2, false, ref point);
        }

        /// <summary>
        ///     Calc collision
        /// </summary>
        /// <param name="shieldRoot">transform of owner</param>
        /// <param name="source">start ray</param>
        /// <param name="target">end ray</param>
        /// <param name="crossPoint">calculated point of collision</param>
        /// <returns></returns>
        public bool IsBlocked(Transform shieldRoot, Vector2 source, Vector2 target, out Vector2 crossPoint)
        {
            crossPoint = default;
            var p1 = shieldRoot.TransformPoint(new Vector3(0, height * .5f, 0));
            var p2 = shieldRoot.TransformPoint(new Vector3(0, -height * .5f, 0));
            return IsIntersects(source, target, p1, p2, true, ref crossPoint);
        }

        /// <summary>
        /// Two segments cross only when each one's endpoints lie on opposite sides of the other's
        /// line. q and d are the cross products for the two endpoints.
        /// </summary>
        private bool IsIntersects(Vector2 l1p1, Vector2 l1p2, Vector2 l2p1, Vector2 l2p2, bool calcPoint, ref Vector2 crossPoint)
        {
            var dir1 = l1p2 - l1p1;
            float q = dir1.x * (l2p1.y - l1p1.y) - dir1.y * (l2p1.x - l1p1.x);
            float d = dir1.x * (l2p2.y - l1p1.y) - dir1.y * (l2p2.x - l1p1.x);

            // Same sign means no crossing. Zero counts as the positive side, and collinear
            // segments never block.
            if (q < 0 == d < 0)
            {
                return false;
            }

            var dir2 = l2p2 - l2p1;
            q = dir2.x * (l1p1.y - l2p1.y) - dir2.y * (l1p1.x - l2p1.x);
            d = dir2.x * (l1p2.y - l2p1.y) - dir2.y * (l1p2.x - l2p1.x);

            if (q < 0 == d < 0)
            {
                return false;
            }

            if (calcPoint)
            {
                // Fraction of the way from source to target. Example: q -2 and d 6 give 2/8 =
                // 0.25, so the point is a quarter of the way along.
                var multiplier = Mathf.Abs(q / (d - q));
                crossPoint = new Vector2(l1p1.x + (dir1.x * multiplier), l1p1.y + (dir1.y * multiplier));
            }

            return true;
        }
    }
}
