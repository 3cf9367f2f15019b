/*
 * Deals damageWeapon through WeaponDamage to a Player-tagged object with a rigidbody when it
 * enters the trigger. Further entries are ignored for coolDown seconds.
 */
using System.Collections;
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [SerializeField] private float damageWeapon = 15f;
    [SerializeField] private float coolDown = 1f;
    private bool isCoolingDown = false;
    private bool isHit = false;
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Rigidbody>() != null && other.CompareTag("Player"))
        {
            if (PlayerHealth.playerHP > 0)
            {
                isHit = true;
                // isHit is always true at this point, so only the cooldown decides. Two entries
                // 0.5 s apart with the default 1 s cooldown deal a single hit.
                if (!isCoolingDown && isHit)
                {
                    other.GetComponent<PlayerHealth>().WeaponDamage(damageWeapon);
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
