/*
 * Damages a Player-tagged object with a rigidbody by damageSpike every coolDown seconds while it
 * stays inside the trigger.
 */
using System.Collections;
using UnityEngine;

public class SpikesTrap : MonoBehaviour
{
    [SerializeField] private float damageSpike = 35f;
    [SerializeField] private float coolDown = 2f;
    private bool isCoolingDown = false;
    /// <summary>
    /// Stay fires on each physics step, so the cooldown alone sets the rate: by default 35 damage
    /// every 2 seconds.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.GetComponent<Rigidbody>() != null && other.CompareTag("Player"))
        {
            if (PlayerHealth.playerHP > 0)
            {
                if (!isCoolingDown)
                {
                    other.GetComponent<PlayerHealth>().SpikeDamage(damageSpike);
                    StartCoroutine(CoolDown());
                }
            }
        }
    }
    private IEnumerator CoolDown()
    {
        isCoolingDown = true;
        yield return new WaitForSeconds(coolDown);
        isCoolingDown = false;
    }
}
