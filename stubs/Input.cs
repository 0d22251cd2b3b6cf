// A plain stand-in of the Unity engine so that the game's scripts run headless: the input
// system's actions, the player's input component and the mouse, fed by typed commands.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
        public string currentControlScheme = "Keyboard&Mouse";
    }

    public class InputActionAsset
    {
        readonly List<InputAction> list = new List<InputAction>();

        public InputAction this[string actionName]
            => FindAction(actionName) ?? throw new KeyNotFoundException($"Cannot find action '{actionName}'");

        public InputAction FindAction(string actionName)
            => list.FirstOrDefault(a => string.Equals(a.name, actionName, StringComparison.OrdinalIgnoreCase));

        public InputAction AddAction(string name, string binding, string groups)
        {
            var action = new InputAction { name = name };
            action.AddBinding(binding, groups);
            list.Add(action);
            return action;
        }
    }

    public class InputAction
    {
        readonly List<(string path, string groups)> bindings = new List<(string, string)>();
        readonly ButtonControl button = new ButtonControl();
        Vector2 value;
        public string name;
        public event Action<CallbackContext> started, performed, canceled;

        public InputAction AddBinding(string path, string groups)
        {
            bindings.Add((path, groups));
            return this;
        }

        public int GetBindingIndex(string group) => bindings.FindIndex(b => b.groups.Split(';').Contains(group));

        /// <summary>The binding's key as a player reads it: &lt;Keyboard&gt;/e shows E.</summary>
        public string GetBindingDisplayString(int bindingIndex)
        {
            string key = bindings[bindingIndex].path.Split('/').Last();
            return char.ToUpperInvariant(key[0]) + key.Substring(1);
        }

        public T ReadValue<T>() where T : struct => value is T v ? v : default;
        public bool IsPressed() => button.isPressed;
        public bool WasPressedThisFrame() => button.wasPressedThisFrame;
        public bool WasReleasedThisFrame() => button.wasReleasedThisFrame;

        /// <summary>Holds a stick at a value.</summary>
        public void Hold(Vector2 stick) => value = stick;

        // The events fire at once, as PlayerInput's do.
        public void Press()
        {
            button.Press();
            Fire(started, InputActionPhase.Started);
            Fire(performed, InputActionPhase.Performed);
        }

        public void Release()
        {
            button.Release();
            Fire(canceled, InputActionPhase.Canceled);
        }

        void Fire(Action<CallbackContext> callbacks, InputActionPhase phase)
        {
            foreach (Action<CallbackContext> callback in callbacks?.GetInvocationList() ?? Array.Empty<Delegate>())
                try
                {
                    callback(new CallbackContext { phase = phase });
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
        }

        public struct CallbackContext
        {
            internal InputActionPhase phase;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
        }
    }

    public enum InputActionPhase { Started, Performed, Canceled }

    /// <summary>A press or release reads as this frame's in the next frame.</summary>
    public class ButtonControl
    {
        int pressedFrame = -1, releasedFrame = -1;
        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame => pressedFrame == Time.frameCount;
        public bool wasReleasedThisFrame => releasedFrame == Time.frameCount;

        public void Press()
        {
            isPressed = true;
            pressedFrame = Time.frameCount + 1;
        }

        public void Release()
        {
            isPressed = false;
            releasedFrame = Time.frameCount + 1;
        }
    }

    public class Vector2Control
    {
        Vector2 value;
        public Vector2 ReadValue() => value;
        public void Set(Vector2 position) => value = position;
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public Vector2Control position { get; } = new Vector2Control();
        public ButtonControl leftButton { get; } = new ButtonControl();
    }
}

namespace UnityEngine.InputSystem.UI
{
    // Empty here: the scripts name the namespace but use none of its types.
    internal static class Empty { }
}
