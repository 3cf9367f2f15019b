/*
 * Turns hits on one body part into a single floating damage number. Damage scales each hit,
 * reduces it by armor and sometimes by the shield, then adds it to totalDamage. Update empties
 * that sum to DamageInfoDrawer every quarter second.
 */
using UnityEngine;
using ZALNOMEX.MeleeSystem;

public class DamageInfo : MonoBehaviour, IDamageReceiver
{
    [Tooltip("Damage multiplier for part of entity: head - 2.0, hand - 0.5, body - 1.0, etc..")]
    public float entityPartMultiplier = 1.0f;
    public Resist armor;
    [Space]
    public Shield shield = new Shield();
    public Resist shieldProtection;
    public Transform shieldRoot;

    float totalDamage = 0.0f;
    float time = 0;

    public void Damage(Damage dmg)
    {
        // Armor acts on the part-scaled damage, so any shield reduction below is applied to what
        // armor has already reduced.
        dmg = armor.Reduce(dmg * entityPartMultiplier);

        if (shieldRoot != null && shield.IsBlocked(shieldRoot, dmg.source.weaponTransform.position, transform.position))
        {
            // When the source reports an attacker, the shield must block from both the weapon
            // position and the attacker position. Otherwise the weapon check alone decides.
            if (dmg.source is IAttackSource attackSource && attackSource.attackerTransform != null)
            {
                if (shield.IsBlocked(shieldRoot, attackSource.attackerTransform.position, transform.position))
                {
                    dmg = shieldProtection.Reduce(dmg);
                }
            }
            else
            {
                dmg = shieldProtection.Reduce(dmg);
            }
        }

        totalDamage += dmg.GetSum();
    }

    void Update()
    {
        time += Time.deltaTime;
        if (time >= 0.25f)
        {
            time = 0;
            // Hits of 12.3 and 7.5 in one window appear as a single "19.8".
            if (totalDamage > 0)
            {
                DamageInfoDrawer.AddInfo(totalDamage.ToString("F1"), Color.red, transform.position, Camera.main.transform.position);
                totalDamage = 0;
            }
        }


    }
}
