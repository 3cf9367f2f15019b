/*
 * Each physics step while active, sweeps one HitArea and passes listeners the step's motion and
 * then each hit in turn. onAreaFrame gets the motion even when nothing is hit, and the cast runs
 * only while onHit has a subscriber. Disabling or destroying the component removes every onHit
 * subscriber.
 */
using UnityEngine;

namespace ZALNOMEX.MeleeSystem
{
    public class WeaponHitArea : MonoBehaviour, IHandlesDrawer
    {
        public HitArea area = new HitArea();
        
        public LayerMask layer;
        public bool active = false;
        public bool calcDirection = false;
        public float maxDeviation = 1f;

        public delegate void OnHit(RaycastHit hit, AreaData data);

        public event OnHit onHit;

        public delegate void OnAreaFrame(AreaData data);

        public event OnAreaFrame onAreaFrame;

        private void OnEnable()
        {
            // Resets the sweep start so the first step after enabling does not sweep from a stale
            // position.
            area.UpdatePosition(transform);
        }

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

        public void ForceUpdate(float timeDelta)
        {
            if (active)
            {
                if(onAreaFrame != null)
                    onAreaFrame(area.GetAreaData(transform, timeDelta));
                
                if (onHit != null)
                {
                    if (area.GetHits(timeDelta, transform, calcDirection, maxDeviation, layer, out AreaData data, out RaycastHit[] hits))
                    {
                        // All hits in the step share one data and differ only in hitIndex, so
                        // three hits get indexes 0, 1 and 2 with hitsCount 3.
                        data.hitsCount = hits.Length;
                        for (int i = 0; i < hits.Length; i++)
                        {
                            data.hitIndex = i;
                            // A listener may disable the weapon, which drops every subscriber.
                            onHit?.Invoke(hits[i], data);
                        }
                    }
                }
            }
            // Runs even when the component is inactive or has no onHit subscriber, so the next
            // sweep always starts from the current point.
            area.UpdatePosition(transform);
        }

    }
}
