/*
 * Moves a rigidbody enemy toward an assigned player Transform on each physics step. Beyond
 * viewRadius it stops and idles, within attackRadius it attacks on a cooldown, and in between it
 * pushes toward the player. TryAttack sets isAttacking and ResetAttack clears it through Invoke
 * after attackDuration, so the enemy does not chase while an attack plays. The Animator is
 * optional, but without a Rigidbody or a player FixedUpdate does nothing.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    [Header("Player Settings")]
    public Transform player;

    [Header("Vision Settings")]
    public float viewRadius = 10f;
    public float attackRadius = 2f;

    [Header("Movement Settings")]
    public float moveForce = 50f;
    public float maxSpeed = 5f;
    public float rotationSpeed = 10f;

    [Header("Attack Settings")]
    public float attackCooldown = 2f;
    public float attackDuration = 1f;

    private Rigidbody rb;
    private Animator animator;
    private bool isAttacking = false;
    /// <summary>
    /// Starts at 0, so the first attack is allowed once Time.time reaches attackCooldown.
    /// </summary>
    private float lastAttackTime = 0f;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        if (rb == null)
        {
            Debug.LogError("Rigidbody component is missing!");
        }

        animator = GetComponent<Animator>();
        if (animator == null)
        {
            Debug.LogWarning("Animator component is missing! Animations will not play.");
        }

        if (player == null)
        {
            Debug.LogError("Player is not assigned! Please assign a player Transform.");
        }
    }

    void FixedUpdate()
    {
        if (player == null || rb == null)
        {
            return;
        }

        float distanceToPlayer = Vector3.Distance(transform.position, player.position);

        if (distanceToPlayer <= viewRadius)
        {
            if (distanceToPlayer <= attackRadius)
            {
                TryAttack();
            }
            else if (!isAttacking)
            {
                // The enemy is in view but out of reach. While an attack is still playing it
                // neither chases nor idles here, and its velocity is left as physics has it.
                ChasePlayer();
            }
        }
        else
        {
            Idle();
        }
    }

    #region Movement

    private void ChasePlayer()
    {
        // Normalized so that moveForce alone sets how hard the enemy pushes. The vector also
        // includes any height difference between the two positions.
        Vector3 direction = (player.position - transform.position).normalized;

        // Применяем силу к Rigidbody для движения
        rb.AddForce(direction * moveForce);

        // Ограничиваем скорость Rigidbody
        rb.linearVelocity = Vector3.ClampMagnitude(rb.linearVelocity, maxSpeed);

        // Плавный поворот в сторону игрока
        RotateTowardsPlayer(direction);

        // Включаем анимацию передвижения
        if (animator != null)
        {
            animator.SetBool("isMoving", true);
        }
    }

    private void RotateTowardsPlayer(Vector3 direction)
    {
        Quaternion targetRotation = Quaternion.LookRotation(direction);
        // Each step turns a fraction of the remaining angle, for example 0.02 * 10 = 0.2 with a
        // 0.02 s fixed step, so the turn slows as it nears the target.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
    }

    #endregion

    #region Attack

    private void TryAttack()
    {
        // With attackCooldown 2, an attack at time 5 allows the next one at 7 or later, and calls
        // in between change nothing.
        if (Time.time - lastAttackTime >= attackCooldown)
        {
            // Начинаем атаку
            isAttacking = true;
            rb.linearVelocity = Vector3.zero; // Останавливаем движение во время атаки
            lastAttackTime = Time.time;

            if (animator != null)
            {
                animator.SetTrigger("Attack");
            }

            Debug.Log("Enemy attacks the player!");

            // Завершить атаку через attackDuration
            Invoke(nameof(ResetAttack), attackDuration);
        }
    }

    private void ResetAttack()
    {
        isAttacking = false;
    }

    #endregion

    #region Idle

    private void Idle()
    {
        // Velocity is zeroed on every step while the player is out of view, so the enemy does not
        // drift.
        rb.linearVelocity = Vector3.zero;

        if (animator != null)
        {
            animator.SetBool("isMoving", false);
        }
    }

    #endregion

    private void OnDrawGizmosSelected()
    {
        // Радиус обзора
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, viewRadius);

        // Радиус атаки
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRadius);
    }
}
