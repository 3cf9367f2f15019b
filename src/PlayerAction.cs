using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as the Input System generates them from the input-actions asset, with
/// the bindings written in code.
/// </summary>
public class PlayerAction
{
    public MoveActions Move { get; } = new MoveActions();
    public InteractActions Interact { get; } = new InteractActions();
    public DropActions Drop { get; } = new DropActions();
    public LevelUPActiveActions LevelUPActive { get; } = new LevelUPActiveActions();
    public AttackActions Attack { get; } = new AttackActions();
    public MovePlayerMapActions MovePlayerMap { get; } = new MovePlayerMapActions();

    public void Enable()
    {
        foreach (var action in Actions()) action.Enable();
    }

    public void Disable()
    {
        foreach (var action in Actions()) action.Disable();
    }

    private InputAction[] Actions() => new[]
    {
        Move.Moving, Move.Run, Move.Jump, Move.Crouch, Move.MovingLadder, Interact.Interact, Drop.Drop,
        LevelUPActive.ActiveDisabled, Attack.Attack, MovePlayerMap.MoveClick, MovePlayerMap.Move
    };

    private static InputAction Button(string name, string binding) => new InputAction(name, InputActionType.Button, binding);

    private static InputAction WASD(string name)
    {
        var action = new InputAction(name, InputActionType.Value);
        action.AddCompositeBinding("2DVector")
            .With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")
            .With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
        return action;
    }

    public class MoveActions
    {
        public InputAction Moving { get; } = WASD("Moving");
        public InputAction Run { get; } = Button("Run", "<Keyboard>/leftShift");
        public InputAction Jump { get; } = Button("Jump", "<Keyboard>/space");
        public InputAction Crouch { get; } = Button("Crouch", "<Keyboard>/c");
        public InputAction MovingLadder { get; } = Ladder();

        private static InputAction Ladder()
        {
            var action = new InputAction("MovingLadder", InputActionType.Value);
            action.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s");
            return action;
        }
    }

    public class InteractActions
    {
        public InputAction Interact { get; } = Button("Interact", "<Keyboard>/e");
    }

    public class DropActions
    {
        public InputAction Drop { get; } = Button("Drop", "<Keyboard>/g");
    }

    public class LevelUPActiveActions
    {
        public InputAction ActiveDisabled { get; } = Button("ActiveDisabled", "<Keyboard>/tab");
    }

    public class AttackActions
    {
        public InputAction Attack { get; } = Button("Attack", "<Mouse>/leftButton");
    }

    public class MovePlayerMapActions
    {
        public InputAction MoveClick { get; } = Button("MoveClick", "<Mouse>/rightButton");
        public InputAction Move { get; } = WASD("Move");
    }
}
