/*
 * Handles 3D player movement and actions. Update reads input, ramps speed up or down, builds a
 * camera-relative move vector and runs the animation, jump, crouch and attack logic. FixedUpdate
 * writes that vector into the body's horizontal velocity and turns the body to the camera's yaw.
 * Grounding comes from a sphere check at groundTarget, done at the end of Update. Jump, crouch and
 * attack therefore use the previous frame's value. Speed passes through
 * PlayerActionSpeedController, and its return value is what scales the motion.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(PlayerActionSpeedController))]
[RequireComponent(typeof(CursorController))]
public class PlayerMoveController : MonoBehaviour
{
    [Header("Параметры скорости")]
    public float speed;
    [SerializeField] private float acceleration = 250;
    [SerializeField] private float maxSpeed = 179;
    [SerializeField] private int slowing = 15;

    [Header("Сила прыжка")]
    [SerializeField] private float jumpForceIddle;
    [SerializeField] private float jumpForceRun;

    [Header("Параметры")]
    [SerializeField] private LayerMask groundLayer;
    public bool isGround;
    public bool isCrouch;

    [Header("Плавная анимация")]
    [SerializeField] private float smoothAnim;

    [Header("Компоненты")]
    [SerializeField] private Rigidbody rig;
    [SerializeField] private CapsuleCollider colliderPlayer;
    [SerializeField] private Transform cameraTransform;
    [SerializeField] private Transform groundTarget;
    [SerializeField] private PlayerActionSpeedController speedController;
    [SerializeField] private CursorController cursorController;

    [Header("Аниматор")]
    public Animator anim;

    private PlayerActionManager actionManager;
    private Vector3 actionMove;
    private Vector3 moving;

    void Start()
    {
        actionManager = PlayerActionManager.Instance;
        cameraTransform = Camera.main.transform;
        cursorController.isVisibleCursorAndLock(false);
    }

    private void PlayerMoveAction()
    {
        actionMove = actionManager.Moving();
        Vector3 forward = cameraTransform.forward;
        Vector3 right = cameraTransform.right;
        // Flattening drops camera pitch so movement stays level. Normalizing afterwards keeps a
        // tilted camera from shortening the vector.
        forward.y = 0;
        right.y = 0;
        if (actionMove != Vector3.zero)
        {
            // At 60 fps and acceleration 250, speed grows about 4.17 per frame and reaches
            // maxSpeed 179 in about 0.72 s.
            speed += acceleration * Time.deltaTime;
            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }
        }
        else if (speed > 0)
        {
            // Without input, moving is zero anyway, so the remaining speed only sets how fast the
            // next press starts. Speed can dip slightly below zero; the next frame resets it to 0.
            speed -= slowing * Time.deltaTime;
        }
        else
        {
            speed = 0;
        }
        moving = ((forward.normalized * actionMove.y) +
            (right.normalized * actionMove.x)) * speedController.PlayerActionSpeed(speed);
    }
    private void PlayerMove()
    {
        // Speed is scaled by the fixed step. With a 0.02 s step, a speed of 179 gives 3.58 units
        // per second.
        Vector3 vel = moving * Time.fixedDeltaTime;
        // Vertical velocity is kept so gravity and jump impulses aren't overwritten.
        rig.linearVelocity = new Vector3(vel.x, rig.linearVelocity.y, vel.z);
    }

    private void CrouchController(bool isCrouch)
    {
        if (isCrouch)
        {
            colliderPlayer.height = 0.59f;
            colliderPlayer.center = new Vector3(colliderPlayer.center.x, 0.47f, colliderPlayer.center.z);
            Vector3 crouchCameraPoint = new Vector3(0, -0.35f, 0);
            // The camera is shifted by 0.35 in world space, and the stand branch shifts it back by
            // the same amount.
            cameraTransform.position += crouchCameraPoint;

            anim.SetBool("isCrouch", true);
        }
        else
        {
            colliderPlayer.height = 1.6f;
            colliderPlayer.center = new Vector3(colliderPlayer.center.x, 0.59f, colliderPlayer.center.z);
            Vector3 crouchCameraPoint = new Vector3(0, 0.35f, 0);
            cameraTransform.position += crouchCameraPoint;

            anim.SetBool("isCrouch", false);
        }
    }

    private void PlayerJump()
    {
        // The running jump needs speed exactly at maxSpeed, which the clamp in PlayerMoveAction
        // sets after full acceleration.
        if (actionMove != Vector3.zero && speed == maxSpeed)
        {
            rig.AddForce(Vector3.up * jumpForceRun, ForceMode.Impulse);
        }
        else
        {
            rig.AddForce(Vector3.up * jumpForceIddle, ForceMode.Impulse);
        }
    }

    private void AnimStateController()
    {
        //Движение вертикаль
        var anim_y = Mathf.Lerp(anim.GetFloat("Y"), actionMove.y, Time.deltaTime * smoothAnim);
        anim.SetFloat("Y", anim_y);

        //Движение горизонталь
        var anim_x = Mathf.Lerp(anim.GetFloat("X"), actionMove.x, Time.deltaTime * smoothAnim);
        anim.SetFloat("X", anim_x);

        //Прыжок
        if (actionManager.Jump() && isGround && !isCrouch)
        {
            PlayerJump();
            anim.SetBool("isJump", true);
        }
        else
        {
            anim.SetBool("isJump", false);
        }

        //Присед
        if (actionManager.Crouch() && isGround)
        {
            // Each crouch press toggles the pose, and being crouched blocks the jump above.
            isCrouch = !isCrouch;
            CrouchController(isCrouch);
        }

        //Атака
        if (actionManager.Attack() && isGround)
        {
            anim.SetTrigger("isAttack");
            // The integer range excludes 4, so the animator gets 1, 2 or 3.
            int rand = Random.Range(1, 4);
            anim.SetFloat("Rand", rand);
        }
    }

    private void FixedUpdate()
    {
        PlayerMove();
        // Only the camera's yaw is copied; the body's x and z rotation stay as they are.
        rig.rotation = Quaternion.Euler(rig.rotation.eulerAngles.x, cameraTransform.rotation.eulerAngles.y, rig.rotation.eulerAngles.z);
    }

    private void Update()
    {
        PlayerMoveAction();
        AnimStateController();

        // The sphere has a radius of 0.2 and counts only groundLayer colliders.
        isGround = Physics.CheckSphere(groundTarget.position, 0.2f, groundLayer);
    }
}
