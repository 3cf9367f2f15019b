/*
 * Takes incoming hits and scales each one by the body-part multiplier and armor. When a shield
 * lies between the weapon and the target, shield protection is applied as well. The results are
 * summed and shown as one red floating number every quarter second through the static drawer.
 */
using UnityEngine;
using ZALNOMEX.MeleeSystem;

public class DamageInfo2D: MonoBehaviour, IDamageReceiver
{
    public Resist armor;
    public Resist shieldProtection;

    [Tooltip("Damage multiplier for part of entity: head - 2.0, hand - 0.5, body - 1.0, etc..")]
    public float entityPartMultiplier = 1;
    [Space]
    public Shield2D shield = new Shield2D();
    public Transform shieldRoot;
    
    private float totalDamage;
    private float time;

    public void Damage(Damage dmg)
    {
        // The multiplier is applied before armor, so armor reduces the damage that has already
        // been scaled for the body part.
        dmg = armor.Reduce(dmg * entityPartMultiplier);

        // Without a shieldRoot the shield is never tested and only armor applies.
        if (shieldRoot != null)
            if (shield.IsBlocked(shieldRoot, dmg.source.weaponTransform.position, transform.position, out Vector2 collisionPosition))
            {
                Debug.DrawLine(dmg.source.weaponTransform.position, collisionPosition);
                
                if(dmg.source is IAttackSource attackSource && attackSource.attackerTransform != null)
                {
                    // With a known attacker, protection applies only if the shield also blocks the
                    // line from the attacker's position. Otherwise the weapon line alone decides.
                    if (shield.IsBlocked(shieldRoot, attackSource.attackerTransform.position, transform.position))
                        dmg = shieldProtection.Reduce(dmg);
                }
                else dmg = shieldProtection.Reduce(dmg);
            }

        totalDamage += dmg.GetSum();
    }
    private void Update()
    {
        time += Time.deltaTime;
        
        // Hits inside one 0.25 s window merge into a single label. For example, 3 and 4.5 are
        // shown as "7.5".
        if(time >= 0.25f)
        {
            time = 0;
            if(totalDamage > 0)
            {
                // The look point lies one unit along -Z, so the drawer turns the label's forward
                // toward +Z.
                DamageInfoDrawer.AddInfo(totalDamage.ToString("F1"), Color.red, transform.position, transform.position - Vector3.forward);
                totalDamage = 0;
            }
        }
    }
}
