/*
 * Takes melee damage through IDamageReceiver and subtracts the damage sum from enemyHealth. It
 * plays the blood particles if they are assigned and calls the death controller once health is
 * zero or below.
 */
using ZALNOMEX.MeleeSystem;
using UnityEngine;

public class EnemyHealth : MonoBehaviour, IDamageReceiver
{
    [Header("ХП врага")]
    public float enemyHealth = 15;
    [SerializeField] private EnemyDeathController enemyDeathController;
    [SerializeField] private ParticleSystem blood;
    private void EnemyCheckHealth()
    {
        if (enemyHealth <= 0f)
        {
            enemyDeathController.EnemyDeath();
        }
    }
    public void Damage(Damage dmg)
    {
        float sum = dmg.GetSum();
        enemyHealth -= sum;
        if (blood != null)
        {
            blood.Play();
        }
        EnemyCheckHealth();
    }
}
