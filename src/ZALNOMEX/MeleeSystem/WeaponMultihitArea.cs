/*
 * Each physics step while active, sweeps several HitAreas in array order and groups the hits by
 * collider. Each listener call then carries every hit that one collider took from any area in that
 * step, in area order. onAreasFrame receives one motion record per area. Disabling or destroying
 * the component drops both events and the grouping, and every area's start point is advanced at
 * the end of each step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZALNOMEX.MeleeSystem
{
    public class WeaponMultihitArea : MonoBehaviour, IHandlesDrawer
    {
        public struct HitData
        {
            public RaycastHit hit;
            public AreaData data;

            public HitData(RaycastHit hit, AreaData data)
            {
                this.hit = hit;
                this.data = data;
            }
        }
        
        [SerializeField]
        private HitArea[] _areas = new HitArea[0];

        /// <summary>
        /// Replacing the array through this property also creates a fresh areasData of the new
        /// length.
        /// </summary>
        public HitArea[] areas
        {
            get => _areas;
            set
            {
                _areas = value;
                areasData = new AreaData[areas.Length];
            }
        }

        public LayerMask layer;
        public bool active = false;
        public bool calcDirection = false;
        public float maxDeviation = 1f;
        
        /// <summary>
        /// A scratch record reused as the out target for each area's sweep; because AreaData is a
        /// struct, each HitData keeps its own copy.
        /// </summary>
        private AreaData data;

        public delegate void OnHit(HitData[] data);
        public event OnHit onHit;
        
        /// <summary>
        /// Holds only the current step's hits, grouped by collider. It is created on first need and
        /// cleared after delivery.
        /// </summary>
        private Dictionary<Collider, LinkedList<HitData>> hitsData;

        public delegate void OnAreasFrame(AreaData[] data);
        public event OnAreasFrame onAreasFrame;
        
        private AreaData[] areasData;
        
        private void OnEnable()
        {
            for (int i = 0; i < areas.Length; i++)
            {
                areas[i].UpdatePosition(transform);
            }
        }

        private void OnDisable()
        {
            hitsData     = null;
            onAreasFrame = null;
            onHit        = null;
        }

        private void OnDestroy()
        {
            hitsData     = null;
            onAreasFrame = null;
            onHit        = null;
        }

        private void FixedUpdate()
        {
            ForceUpdate(Time.deltaTime);
        }

        public void ForceUpdate(float timeDelta)
        {
            if (active)
            {
                if (onAreasFrame != null)
                {
                    if (areasData == null) areasData = new AreaData[areas.Length];
                    for (int i = 0; i < areas.Length; i++)
                    {
                        areasData[i] = areas[i].GetAreaData(transform, timeDelta);
                    }

                    // The same array is reused every step, so a listener that keeps a reference to
                    // it sees it overwritten on the next step.
                    onAreasFrame(areasData);
                }

                if (onHit != null)
                {
                    if(hitsData == null) hitsData = new Dictionary<Collider, LinkedList<HitData>>(areas.Length);

                    for (int i = 0; i < areas.Length; i++)
                    {
                        // Each area's sweep also moves that area's own start point forward.
                        if (areas[i].GetHits(timeDelta, transform, calcDirection, maxDeviation, layer, out data, out RaycastHit[] hits))
                        {
                            for (int j = 0; j < hits.Length; j++)
                            {
                                if (hitsData.TryGetValue(hits[j].collider, out LinkedList<HitData> list))
                                {
                                    // A collider hit by more than one area collects all of those
                                    // hits in one list.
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

                    // hitIndex numbers colliders, not single hits. If the areas hit colliders A
                    // and B, every HitData for A shares one index, and every entry gets hitsCount
                    // 2.
                    int counter = 0;
                    foreach (var pair in hitsData)
                    {
                        // A listener that disables the weapon drops the subscribers and the
                        // grouping, so the rest of this step's hits go undelivered.
                        if (onHit == null) break;
                        // Copying into a fresh array lets the listener keep its results after the
                        // grouping is cleared.
                        HitData[] results = new HitData[pair.Value.Count];
                        pair.Value.CopyTo(results, 0);

                        for (int j = 0; j < results.Length; j++)
                        {
                            results[j].data.hitIndex = counter;
                            results[j].data.hitsCount = hitsData.Count;
                        }

                        onHit(results);
                        counter++;
                    }
                    // Clearing keeps the dictionary for reuse on the next step. If a listener
                    // disabled the component, hitsData is already null, and a new one is made when
                    // next needed.
                    hitsData?.Clear();
                }
            }

            // Runs whether or not the component is active, so each area starts its next sweep from
            // where it is now.
            for (int i = 0; i < areas.Length; i++)
            {
                areas[i].UpdatePosition(transform);
            }
        }
    }
}
