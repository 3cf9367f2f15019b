/*
 * Idle animator state. After five seconds in the state it sets IsPatrolling. Whenever the tagged
 * player is within chaseRange (10 units), it sets isChasing.
 */
using UnityEngine;

public class IdlleBehaviour : StateMachineBehaviour
{
    float timer;
    float chaseRange = 10f;
    Transform player;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reset on every entry, so the five-second wait restarts each time the idle state begins.
        timer = 0;
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        timer += Time.deltaTime;
        if(timer > 5)
        {
            animator.SetBool("IsPatrolling", true);
        }
        if(Vector3.Distance(animator.transform.position, player.position) < chaseRange)
        {
            animator.SetBool("isChasing", true);
        }
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }   
}
