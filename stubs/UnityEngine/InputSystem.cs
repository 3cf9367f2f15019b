// Stand-in for the Unity engine, written for this project: not the engine.
// Input actions bound to control paths ("<Keyboard>/e"); the host presses and releases controls with
// Engine.Press/Release and Engine's input update reads them once a frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough,
    }

    public class InputAction
    {
        internal static readonly List<InputAction> all = new List<InputAction>();
        readonly List<string> bindings = new List<string>();
        readonly Dictionary<string, string> parts = new Dictionary<string, string>();
        bool wasDown;
        int triggeredFrame = -1;

        public InputAction(string name = null, InputActionType type = default, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null) AddBinding(binding);
            all.Add(this);
        }

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }

        /// <summary>True during the one frame whose input update first saw the action down.</summary>
        public bool triggered => enabled && triggeredFrame == Engine.frame;

        public void AddBinding(string path) => bindings.Add(path);

        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax(this);

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        /// <summary>A button reads 1 while a bound control is down; a 2DVector composite reads (right - left, up - down), normalized.</summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            if (!enabled) return default;
            if (parts.Count == 0) return (TValue)(object)(bindings.Any(Engine.pressed.Contains) ? 1f : 0f);
            var value = new Vector2(Part("Right") - Part("Left"), Part("Up") - Part("Down"));
            return (TValue)(object)value.normalized;
        }

        float Part(string part) => parts.TryGetValue(part, out var path) && Engine.pressed.Contains(path) ? 1 : 0;

        internal void Update()
        {
            bool down = enabled && (bindings.Concat(parts.Values).Any(Engine.pressed.Contains));
            if (down && !wasDown) triggeredFrame = Engine.frame;
            wasDown = down;
        }

        public struct CompositeSyntax
        {
            readonly InputAction action;

            internal CompositeSyntax(InputAction action) { this.action = action; }

            public CompositeSyntax With(string name, string binding)
            {
                action.parts[name] = binding;
                return this;
            }
        }
    }
}
