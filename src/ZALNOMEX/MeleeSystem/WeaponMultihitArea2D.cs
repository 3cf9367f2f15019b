/*
 * Turns a set of HitArea2D sweeps into hit events grouped per collider on each physics step. While
 * active, it reports every area's motion to onAreasFrame, sweeps each area from its previous
 * position to its current one, groups the hits by collider, and raises onHit once per collider.
 * Afterwards every area stores its current position as the start of the next sweep, whether the
 * component is active or not. OnEnable seeds those positions before the first sweep.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZALNOMEX.MeleeSystem
{
    /// <summary>
    ///     Used for detection hits to different objects in 2D space
    /// </summary>
    public class WeaponMultihitArea2D : MonoBehaviour, IHandlesDrawer
    {
        /// <summary>
        ///     Call when has any detects
        /// </summary>
        /// <param name="data"></param>
        public delegate void OnAreasFrame(AreaData2D[] data);

        /// <summary>
        ///     Call when hit area detects collider
        /// </summary>
        /// <param name="data"></param>
        public delegate void OnHit(HitData[] data);

        /// <summary>
        /// Assigning through the areas property also resizes areasData. The serialized value does
        /// not, which is why ForceUpdate creates the buffer lazily.
        /// </summary>
        [SerializeField]
        private HitArea2D[] _areas = new HitArea2D[0];

        /// <summary>
        ///     layer mask for detection
        /// </summary>
        public LayerMask layer;

        [Range(float.NegativeInfinity, float.PositiveInfinity)]
        public float minDepth = float.NegativeInfinity;

        [Range(float.NegativeInfinity, float.PositiveInfinity)]
        public float maxDepth = float.PositiveInfinity;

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
        /// Receives each area's out data in turn, so after the loop it holds only the last area's
        /// values.
        /// </summary>
        private AreaData2D data;
        /// <summary>
        /// Maps each collider to the hits from every area this step. It is created lazily, cleared
        /// after delivery, and set to null on disable.
        /// </summary>
        private Dictionary<Collider2D, LinkedList<HitData>> hitsData;
        /// <summary>
        /// One slot per area, reused every step. Listeners always get this same array, so its
        /// contents are overwritten on the next step.
        /// </summary>
        private AreaData2D[] areasData;

        public HitArea2D[] areas
        {
            get => _areas;
            set
            {
                _areas = value;
                areasData = new AreaData2D[areas.Length];
            }
        }

        /// <summary>
        ///     Subscribe for hits
        /// </summary>
        public event OnHit onHit;

        /// <summary>
        ///     Subscribe when hi has any results
        /// </summary>
        public event OnAreasFrame onAreasFrame;

        private void OnEnable()
        {
            for (var i = 0; i < areas.Length; i++)
            {
                // Without this seed, the first sweep would start from a stale or default position
                // and could cover a long, false path.
                areas[i].UpdatePosition(transform);
            }
        }

        private void OnDisable()
        {
            // Listeners are dropped here, so anything that needs events after the component is
            // re-enabled must subscribe again.
            hitsData = null;
            onAreasFrame = null;
            onHit = null;
        }

        private void OnDestroy()
        {
            hitsData = null;
            onAreasFrame = null;
            onHit = null;
        }

        private void FixedUpdate()
        {
            ForceUpdate(Time.deltaTime);
        }


        /// <summary>
        ///     Force detection
        /// </summary>
        /// <param name="timeDelta">time for calculating speed</param>
        public void ForceUpdate(float timeDelta)
        {
            if (active)
            {
                if (onAreasFrame != null)
                {
                    if (areasData == null)
                    {
                        areasData = new AreaData2D[areas.Length];
                    }

                    for (var i = 0; i < areas.Length; i++)
                    {
                        areasData[i] = areas[i].GetAreaData(transform, timeDelta);
                    }

                    onAreasFrame.Invoke(areasData);
                }

                if (onHit != null)
                {
                    if (hitsData == null)
                    {
                        hitsData = new Dictionary<Collider2D, LinkedList<HitData>>(areas.Length);
                    }

                    for (var i = 0; i < areas.Length; i++)
                    {
                        // On a hit, GetHits also advances that area's stored position. When onHit
                        // has no subscribers no sweep runs at all, and the loop at the end still
                        // advances the positions.
                        if (areas[i].GetHits(timeDelta, transform, calcDirection, maxDeviation, layer, minDepth, maxDepth, out data, out var hits))
                        {
                            for (var j = 0; j < hits.Length; j++)
                            {
                                // A collider caught by several areas collects one entry per area,
                                // in area order. For example, if areas A and B hit X and C hits Y,
                                // X gets [A, B] and Y gets [C].
                                if (hitsData.TryGetValue(hits[j].collider, out var list))
                                {
                                    list.AddLast(new HitData(hits[j], data));
                                }
                                else
                                {
                                    list = new LinkedList<HitData>();
                                    list.AddLast(new HitData(hits[j], data));

                                    hitsData.Add(hits[j].collider, list);
                                }
                            }
                        }
                    }

                    var iter = 0;
                    foreach (var hit in hitsData)
                    {
                        // A listener that disables the weapon drops the subscribers and the
                        // grouping, so the rest of this step's hits go undelivered.
                        if (onHit == null) break;
                        var arr = new HitData[hit.Value.Count];
                        hit.Value.CopyTo(arr, 0);

                        for (var i = 0; i < arr.Length; i++)
                        {
                            // These indices count collider groups rather than single raycast hits.
                            // In the A, B, C example, hitsCount is 2 and hitIndex is 0 or 1,
                            // following dictionary enumeration order.
                            arr[i].data.hitIndex = iter;
                            arr[i].data.hitsCount = hitsData.Count;
                        }

                        onHit.Invoke(arr);
                        iter++;
                    }

                    // The null check is needed because a listener that disables the component sets
                    // hitsData to null. Clearing keeps the dictionary for reuse on the next step.
                    hitsData?.Clear();
                }
            }

            // This runs even while inactive, so turning detection on later does not sweep across
            // all the distance moved in the meantime.
            for (var i = 0; i < areas.Length; i++)
            {
                areas[i].UpdatePosition(transform);
            }
        }

        /// <summary>
        /// Pairs one raycast hit with the motion data of the area that produced it.
        /// </summary>
        public struct HitData
        {
            public RaycastHit2D hit;
            public AreaData2D data;

            public HitData(RaycastHit2D hit, AreaData2D data)
            {
                this.hit = hit;
                this.data = data;
            }
        }
    }
}
