/*
 * Drives ladder climbing for a 3D player while it touches this collider. With climb input,
 * vertical velocity comes from the input, gravity is turned off and action speed is set to zero.
 * Without input, a grounded player gets the speed field passed back, and an airborne one is held
 * still. Leaving contact passes speed again and turns gravity back on.
 */
using UnityEngine;

public class LadderMoveController : MonoBehaviour
{
    public bool isLadder;
    [SerializeField] private float speedLadder;
    private float speed;
    private PlayerActionManager inputManager;
    private Vector2 moveLadder;
    private void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            isLadder = true;
            Vector2 move = inputManager.MovingLadder();
            var speedController = collision.gameObject.GetComponent<PlayerActionSpeedController>();
            var playerMoveController = collision.gameObject.GetComponent<PlayerMoveController>();
            var playerBody = collision.gameObject.GetComponent<Rigidbody>();
            // Normalized first and then scaled, so the climb runs at speedLadder units per second.
            moveLadder = new Vector2(collision.rigidbody.linearVelocity.x, move.y).normalized * speedLadder;

            // && binds tighter than ||, so any nonzero climb input takes this branch on its own.
            // Otherwise the branch needs a body and a nonzero moveLadder.
            if (playerBody != null && isLadder && moveLadder != Vector2.zero || move != Vector2.zero)
            {
                // Only moveLadder's y is applied. For example, horizontal velocity 3, input 4 and
                // speedLadder 5 normalize to (0.6, 0.8)·5, giving a climb of 4.
                playerBody.linearVelocity = new Vector2(collision.rigidbody.linearVelocity.x, moveLadder.y);
                playerBody.useGravity = false;
                speedController.PlayerActionSpeed(0);

            }
            else
            {
                if(playerMoveController.isGround)
                {
                    speedController.PlayerActionSpeed(speed);
                    isLadder = false;
                }
                else
                {
                    // Velocity is zeroed on each contact step, keeping the player in place on the
                    // ladder.
                    playerBody.linearVelocity = Vector2.zero;
                }
            }
        }
    }
    private void OnCollisionExit(Collision collision)
    {
        var speedControllerExit = collision.gameObject.GetComponent<PlayerActionSpeedController>();
        var playerBodyExit = collision.gameObject.GetComponent<Rigidbody>();
        if (speedControllerExit != null)
        {
            speedControllerExit.PlayerActionSpeed(speed);
        }
        if (playerBodyExit != null)
        {
            playerBodyExit.useGravity = true;
        }
        isLadder = false;
    }
    void Start()
    {
        isLadder = false;
        // The input manager is cached here and read by OnCollisionStay.
        inputManager = PlayerActionManager.Instance;
    }
}
