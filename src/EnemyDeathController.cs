/*
 * Switches off the enemy's health, Animator, DamageInfo and NavMeshAgent components, and its
 * capsule collider when one exists.
 */
using UnityEngine;

public class EnemyDeathController : MonoBehaviour
{
    public void EnemyDeath()
    {
        gameObject.GetComponent<EnemyHealth>().enabled = false;
        gameObject.GetComponent<Animator>().enabled = false;
        gameObject.GetComponent<DamageInfo>().enabled = false;
        gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        if (gameObject.GetComponent<CapsuleCollider>() != null)
        {
            gameObject.GetComponent<CapsuleCollider>().enabled = false;
        }
    }
}
