/*
 * Tests whether the segment from source to target crosses a flat shield in shieldRoot's local XY
 * plane, bounded by a rectangle or a circle centred on the local origin.
 */
using System;
using UnityEngine;

namespace ZALNOMEX.MeleeSystem
{
    [Serializable]
    public class Shield
    {
        public enum ShieldType
        {
            Rectangle,
            Circle
        }
        
        public ShieldType shieldType;

        public Vector2 rectangleHalfSize = Vector2.one;
        public float radius = 1f;

        public bool IsBlocked(Transform shieldRoot, Vector3 source, Vector3 target)
        {
            return IsBlocked(shieldRoot, source, target, out _);
        }
        public bool IsBlocked(Transform shieldRoot, Vector3 source, Vector3 target, out Vector3 crossPoint)
        {
            crossPoint = Vector3.zero;
            Vector3 a = shieldRoot.InverseTransformPoint(source);
            Vector3 b = shieldRoot.InverseTransformPoint(target);
            // If both ends are on the same side of local z = 0, the segment never crosses the
            // plane; an end exactly at z = 0 counts as the positive side.
            if ((a.z < 0) == (b.z < 0)) return false;

            // blendT is the fraction along the segment where z reaches 0: with a.z = -1 and b.z =
            // 3, it is 1/4.
            float blendT = Mathf.Abs(a.z / (b.z - a.z));
            Vector3 c = Vector3.Lerp(a, b, blendT);
            switch (shieldType)
            {
                case ShieldType.Rectangle:
                    if (Mathf.Abs(c.x) > rectangleHalfSize.x) return false;
                    if (Mathf.Abs(c.y) > rectangleHalfSize.y) return false;
                    // Lerping the world points with the same t gives the world form of c, because
                    // TransformPoint is affine.
                    crossPoint = Vector3.Lerp(source, target, blendT);
                    return true;
                case ShieldType.Circle:
                    if (c.sqrMagnitude > radius * radius) return false;
                    crossPoint = Vector3.Lerp(source, target, blendT);
                    return true;
            }
            return false;
        }
    }
}
