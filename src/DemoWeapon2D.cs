/*
 * Demo weapon that listens to a multi-hit area and turns each batch of hits into damage for the
 * receiver on the first hit's collider. It names itself as both the weapon source and the attack
 * source, so receivers can test shields against it.
 */
using UnityEngine;
using ZALNOMEX.MeleeSystem;

public class DemoWeapon2D : MonoBehaviour, IWeaponSource, IAttackSource
{
    public WeaponMultihitArea2D area;
    public Damage damage = new Damage(null);
    public float pixelsPerUnit = 128;
    public Transform attackerSource;

    void Start()
    {
        area.onHit += Hit;
        damage.source = this;
    }
    
    void Hit(WeaponMultihitArea2D.HitData[] data)
    {
        // Only the first hit's collider is checked; other colliders in the batch are ignored.
        if (!data[0].hit.collider.TryGetComponent(out IDamageReceiver receiver)) return;

        float direction = 0;
        for (int i = 0; i < data.Length; i++)
            direction += data[i].data.directionMultiplier;
        // The sum is divided by the count of all areas, not just the ones that hit, so a partial
        // hit weakens the result.
        direction /= area.areas.Length;
        
        if (direction > 0)
        {
            float dist = data[0].data.distance;
            // For example, a direction of 0.5, a distance of 256 and 128 pixels per unit give a
            // damage factor of 1.
            receiver.Damage(damage * (direction * dist / pixelsPerUnit));
        }
    }

    public Transform weaponTransform => transform;
    public string weaponName => "Test";
    public Transform attackerTransform => attackerSource;
    public string attackerName => "Player";
}
