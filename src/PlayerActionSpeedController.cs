/*
 * Scales a base speed for the player's state. Being in the air halves it, crouching multiplies it
 * by 0.7, and running on the ground multiplies it by 1.85 and sets the animator's isRun flag.
 */
using UnityEngine;

public class PlayerActionSpeedController : MonoBehaviour
{
    [Header("Основной скрипт")]
    [SerializeField] private PlayerMoveController moveController;
    private PlayerActionManager actionManager;
    private void Start()
    {
        actionManager = PlayerActionManager.Instance;
    }
    public float PlayerActionSpeed(float _speed)
    {
        if (!moveController.isGround)
        {
            _speed *= 0.5f;
        }
        if (moveController.isCrouch)
        {
            _speed *= 0.7f;
        }
        // The multipliers stack: base 4, crouched and running on the ground gives 4 * 0.7 * 1.85 =
        // 5.18. Running in the air changes neither the speed nor isRun.
        if (actionManager.Run())
        {
            if (moveController.isGround)
            {
                _speed *= 1.85f;
                moveController.anim.SetBool("isRun", true);
            }
        }
        else
        {
            moveController.anim.SetBool("isRun", false);
        }
        return _speed;
    }
}
