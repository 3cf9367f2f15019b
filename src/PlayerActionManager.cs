/*
 * Wraps a PlayerAction input set behind a static Instance and lets callers poll each action.
 * Continuous values are read with ReadValue and single-frame presses with triggered. The actions
 * are enabled and disabled along with this component.
 */
using UnityEngine;

public class PlayerActionManager : MonoBehaviour
{
    private PlayerAction inputActions;
    private static PlayerActionManager instance;
    public static PlayerActionManager Instance => instance;
    private void Awake()
    {
        // Created in Awake so that OnEnable, which Unity calls after Awake, has actions to enable.
        inputActions = new PlayerAction();
        // A later copy removes itself, so the first manager stays the instance.
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        instance = this;
    }
    public Vector2 Moving()
    {
        return inputActions.Move.Moving.ReadValue<Vector2>();
    }
    public bool Run()
    {
        // Any value above 0 counts, so this stays true for as long as the run input is held.
        return inputActions.Move.Run.ReadValue<float>() > 0;
    }
    public bool Jump()
    {
        // triggered is true only in the frame the action fired, so callers must poll every frame.
        return inputActions.Move.Jump.triggered;
    }
    public bool Crouch()
    {
        return inputActions.Move.Crouch.triggered;
    }
    public bool Interact()
    {
        return inputActions.Interact.Interact.triggered;
    }
    public bool Drop()
    {
        return inputActions.Drop.Drop.triggered;
    }
    public bool ConditionLevelPanel()
    {
        return inputActions.LevelUPActive.ActiveDisabled.triggered;
    }
    public Vector2 MovingLadder()
    {
        return inputActions.Move.MovingLadder.ReadValue<Vector2>();
    }
    public bool Attack()
    {
        return inputActions.Attack.Attack.triggered;
    }
    public bool PointClickToMap()
    {
        return inputActions.MovePlayerMap.MoveClick.triggered;
    }
    public Vector2 MovingMap()
    {
        return inputActions.MovePlayerMap.Move.ReadValue<Vector2>();
    }
    private void OnEnable()
    {
        inputActions.Enable();
    }
    private void OnDisable()
    {
        // While disabled, reads return default values and triggered stays false.
        inputActions.Disable();
    }
}
