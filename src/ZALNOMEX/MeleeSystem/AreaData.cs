/*
 * Per-step records of a hit area's sweep, one for 3D and one for 2D, with matching fields.
 */
using UnityEngine;

namespace ZALNOMEX.MeleeSystem
{
    public struct AreaData
    {
        public float deltaTime;
        /// <summary>
        /// HitArea.GetHits sets this to 1 when direction is not checked, or else to a value from 0
        /// to 1 for how well the move matches the area's direction.
        /// </summary>
        public float directionMultiplier;
        public float scalarDirection;
        public Vector3 direction;
        public Vector3 lastPosition;
        public Vector3 position;
        public float distance;
        /// <summary>
        /// In the 3D record, the weapon components fill in hitIndex and hitsCount as they pass hits
        /// to listeners.
        /// </summary>
        public int hitIndex;
        public int hitsCount;
    }

    public struct AreaData2D
    {
        public float deltaTime;
        public float directionMultiplier;
        public float scalarDirection;
        public Vector2 direction;
        public Vector2 lastPosition;
        public Vector2 position;
        public float distance;
        public int hitIndex;
        public int hitsCount;
    }
}
