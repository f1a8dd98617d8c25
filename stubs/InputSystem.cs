// Unity stand-in (not Unity's code): the Input System as the game uses it: actions in maps, bound by control
// path and enabled through their map, and the mouse and gamepad. The host feeds a control's value by its path
// (Host.Feed).
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext { }

        internal static readonly List<InputAction> all = new List<InputAction>();
        internal static readonly Dictionary<string, Vector2> controls = new Dictionary<string, Vector2>();

        public readonly string name;
        readonly List<string> paths = new List<string>();
        readonly bool onRelease;
        internal bool enabled;
        Vector2 value;

        public event Action<CallbackContext> performed, canceled;

        /// <summary>The interaction "press(behavior=1)" performs on release; without it a control performs when
        /// its value changes to non-zero and cancels when it goes back to zero.</summary>
        internal InputAction(string name, string binding, string interactions)
        {
            this.name = name;
            paths.Add(binding);
            onRelease = interactions == "press(behavior=1)";
            all.Add(this);
        }

        public void AddBinding(string path) => paths.Add(path);

        public TValue ReadValue<TValue>() where TValue : struct => (TValue)(object)value;

        internal void Feed(string path, Vector2 old, Vector2 now)
        {
            if (!enabled || !paths.Contains(path))
                return;
            if (onRelease)
            {
                if (now == Vector2.zero && old != Vector2.zero)
                    performed?.Invoke(default);
            }
            else if (now != Vector2.zero)
            {
                value = now;
                performed?.Invoke(default);
            }
            else if (value != Vector2.zero)
            {
                value = now;
                canceled?.Invoke(default);
            }
        }
    }

    public class InputActionMap
    {
        public readonly string name;
        readonly List<InputAction> actions = new List<InputAction>();

        public InputActionMap(string name) => this.name = name;

        public InputAction AddAction(string name, string binding, string interactions = null)
        {
            var action = new InputAction(name, binding, interactions);
            actions.Add(action);
            return action;
        }

        public void Enable() => actions.ForEach(action => action.enabled = true);

        public void Disable() => actions.ForEach(action => action.enabled = false);
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
    }

    public class Gamepad
    {
        public static Gamepad current { get; } = new Gamepad();

        public StickControl rightStick { get; } = new StickControl("<Gamepad>/rightStick");
    }

    public class StickControl
    {
        readonly string path;

        internal StickControl(string path) => this.path = path;

        public Vector2 ReadValue() => InputAction.controls.TryGetValue(path, out var value) ? value : default;
    }
}
