using UnityEngine;

namespace ZALNOMEX.MeleeSystem
{
    /// <summary>
    ///     Used for detection hits to different objects in 2D space
    /// </summary>
    public class WeaponHitArea2D : MonoBehaviour, IHandlesDrawer
    {
        /// <summary>
        ///     Call when hit area detects collider
        /// </summary>
        /// <param name="hit"></param>
        /// <param name="data"></param>
        public delegate void OnHit(RaycastHit2D hit, AreaData2D data);

        /// <summary>
        ///     Call every frame when active
        /// </summary>
        /// <param name="data"></param>
        public delegate void OnAreaFrame(AreaData2D data);

        /// <summary>
        ///     layer mask for detection
        /// </summary>
        public LayerMask layer;

        /// <summary>
        /// Passed straight to Physics2D as the Z depth filter. The infinite defaults accept
        /// colliders at any depth.
        /// </summary>
        [Range(float.NegativeInfinity, float.PositiveInfinity)]
        public float minDepth = float.NegativeInfinity;

        [Range(float.NegativeInfinity, float.PositiveInfinity)]
        public float maxDepth = float.PositiveInfinity;

        /// <summary>
        ///     hit area, to detection
        /// </summary>
        public HitArea2D area = new HitArea2D();

        /// <summary>
        ///     set active for detection
        /// </summary>
        public bool active;

        /// <summary>
        ///     calculate speed of hit
        /// </summary>
        public bool calcDirection;

        /// <summary>
        ///     maximum deviation for comparing calculate and source direction
        /// </summary>
        public float maxDeviation = 1f;

        /// <summary>
        ///     Subscribe for hits
        /// </summary>
        public event OnHit onHit;

        /// <summary>
        ///     Subscribe for every frame
        /// </summary>
        public event OnAreaFrame onAreaFrame;

        /// <summary>
        /// Seeds the start position so the first sweep does not stretch from a stale position.
        /// </summary>
        private void OnEnable()
        {
            area.UpdatePosition(transform);
        }

        /// <summary>
        /// Hit subscribers are dropped on disable and must subscribe again after re-enabling.
        /// onAreaFrame is kept.
        /// </summary>
        private void OnDisable()
        {
            onHit = null;
        }

        private void OnDestroy()
        {
            onHit = null;
        }

        private void FixedUpdate()
        {
            ForceUpdate(Time.deltaTime);
        }


        /// <summary>
        ///     Force update area
        /// </summary>
        /// <param name="timeDelta">time for calculating speed</param>
        public void ForceUpdate(float timeDelta)
        {
            if (active)
            {
                if (onAreaFrame != null)
                {
                    // Runs before GetHits moves lastPosition, so the frame callback and the hit
                    // sweep see the same motion.
                    onAreaFrame.Invoke(area.GetAreaData(transform, timeDelta));
                }

                // The cast runs only when something listens for hits.
                if (onHit != null && area.GetHits(timeDelta, transform, calcDirection, maxDeviation, layer, minDepth, maxDepth, out var data, out var hits))
                {
                    data.hitsCount = hits.Length;

                    // Each collider hit is delivered separately, with its index and the total hit
                    // count for this step.
                    for (var i = 0; i < hits.Length; i++)
                    {
                        data.hitIndex = i;
                        // A listener may disable the weapon, which drops every subscriber.
                        onHit?.Invoke(hits[i], data);
                    }
                }
            }

            // Refreshed even while inactive, so turning active on does not sweep across ground
            // covered while idle.
            area.UpdatePosition(transform);
        }
    }
}
