/*
 * Deals damageTrap to a Player-tagged object with a rigidbody each time it enters the trigger.
 * Entries during the following coolDown seconds deal no damage.
 */
using System.Collections;
using UnityEngine;

public class DungeonTrap : MonoBehaviour
{
    [SerializeField] private float damageTrap = 21f;
    [SerializeField] private float coolDown = 1.3f;
    private bool isCoolingDown = false;
    private bool isHit = false;
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Rigidbody>() != null && other.CompareTag("Player"))
        {
            if (PlayerHealth.playerHP > 0)
            {
                isHit = true;
                // isHit was just set to true, so only the cooldown decides here; re-entering
                // within coolDown deals nothing, and staying inside never hits again.
                if (!isCoolingDown && isHit)
                {
                    other.GetComponent<PlayerHealth>().SpikeDamage(damageTrap);
                    StartCoroutine(CoolDown());
                }
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        // Any collider that leaves resets the flag, whatever its tag.
        isHit = false;
    }
    private IEnumerator CoolDown()
    {
        isCoolingDown = true;
        yield return new WaitForSeconds(coolDown);
        isCoolingDown = false;
    }
}
