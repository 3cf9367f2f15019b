/*
 * Moves the player on the 2D map. Update reads input, feeds it to the animator, saves the position
 * to PlayerPrefs every frame and toggles the level-up panel on each panel press. FixedUpdate sets
 * velocity from the normalized input times speed, but only while canMove is true; the Action spots
 * switch that flag off while an event shows. Start restores the saved position.
 */
using UnityEngine;

public class PlayerMoveMapController : MonoBehaviour
{
    [SerializeField] private CursorController cursorController;

    private PlayerActionManager actionManager;

    [Header("Параметры")]
    [SerializeField] private float speed;

    [Header("Компоненты")]
    [SerializeField] private Rigidbody2D rig;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Animator playerAnimator;
    [SerializeField] private GameObject levelUP;
    private bool isActive;

    private Vector2 move;
    private Vector2 moving;
    public bool canMove = true;

    void Start()
    {
        LoadPlayerPosition();
        cursorController.isVisibleCursorAndLock(true);
        actionManager = PlayerActionManager.Instance;
    }

    void Update()
    {
        move = actionManager.MovingMap();
        AnimState();
        // Position is written and flushed every frame, so a reload returns the player to the last
        // frame's spot.
        SavePlayerPosition();
        if (actionManager.ConditionLevelPanel())
        {
            isActive = !isActive;
            if (isActive)
            {
                levelUP.SetActive(true);
            }
            else
            {
                levelUP.SetActive(false);
            }
        }
    }

    void FixedUpdate()
    {
        if (canMove)
        {
            // Normalizing keeps diagonals from being faster: (1, 1) becomes about (0.707, 0.707).
            moving = move.normalized;
            rig.linearVelocity = moving * speed;
        }
    }

    private void AnimState()
    {
        playerAnimator.SetFloat("X", move.x);
        playerAnimator.SetFloat("Y", move.y);
    }

    private void SavePlayerPosition()
    {
        PlayerPrefs.SetFloat("PlayerPosX", transform.position.x);
        PlayerPrefs.SetFloat("PlayerPosY", transform.position.y);
        PlayerPrefs.SetFloat("PlayerPosZ", transform.position.z);
        PlayerPrefs.Save();
    }

    private void LoadPlayerPosition()
    {
        // The current position is the default, so with no saved data the player keeps the scene
        // placement.
        float posX = PlayerPrefs.GetFloat("PlayerPosX", transform.position.x);
        float posY = PlayerPrefs.GetFloat("PlayerPosY", transform.position.y);
        float posZ = PlayerPrefs.GetFloat("PlayerPosZ", transform.position.z);

        transform.position = new Vector3(posX, posY, posZ);
    }
}
