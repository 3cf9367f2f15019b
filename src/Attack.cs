/*
 * Animator state behaviour that keeps the animated object facing the object tagged Player and
 * clears isAttacking once the player is farther than 1.5 units.
 */
using UnityEngine;

public class Attack : StateMachineBehaviour
{
    Transform player;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The player is looked up again on every entry into the state.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.transform.LookAt(player);
        if (Vector3.Distance(animator.transform.position, player.position) > 1.5f)
        {
            animator.SetBool("isAttacking", false);
        }
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
}
