// Stand-in for the Input System package (UnityEngine.InputSystem): action maps read from the project's
// .inputactions JSON, and a keyboard and mouse. No devices: the host presses, releases or sets values
// through the stand-in calls Press, Release and Set. Bindings are not read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        private static InputActionAsset _actions;

        /// <summary>The project-wide actions; assigning them enables them, as Unity does.</summary>
        public static InputActionAsset actions
        {
            get => _actions;
            set
            {
                _actions = value;
                value?.Enable();
            }
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> _maps = new List<InputActionMap>();

        public static InputActionAsset FromJson(string json)
        {
            var asset = CreateInstance<InputActionAsset>();
            using var document = JsonDocument.Parse(json);
            foreach (var map in document.RootElement.GetProperty("maps").EnumerateArray())
                asset._maps.Add(new InputActionMap(map.GetProperty("name").GetString(), map.GetProperty("actions").EnumerateArray()
                    .Select(a => new InputAction(a.GetProperty("name").GetString(), a.GetProperty("type").GetString()))));
            return asset;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false) =>
            _maps.FirstOrDefault(m => m.name == nameOrId) ??
            (throwIfNotFound ? throw new ArgumentException($"Cannot find action map '{nameOrId}'") : (InputActionMap)null);

        /// <summary>Finds "Map/Action", or an action by its name in any map.</summary>
        public InputAction this[string actionNameOrId]
        {
            get
            {
                var parts = actionNameOrId.Split('/');
                var maps = parts.Length == 2 ? _maps.Where(m => m.name == parts[0]) : _maps;
                return maps.Select(m => m.FindAction(parts.Last())).FirstOrDefault(a => a != null) ??
                       throw new KeyNotFoundException($"Cannot find action '{actionNameOrId}'");
            }
        }

        public void Enable() => _maps.ForEach(m => m.Enable());
    }

    public class InputActionMap
    {
        private readonly List<InputAction> _actions;

        public InputActionMap(string name, IEnumerable<InputAction> actions)
        {
            this.name = name;
            _actions = actions.ToList();
        }

        public string name { get; }
        public bool enabled { get; private set; }

        public void Enable()
        {
            enabled = true;
            _actions.ForEach(a => a.Enable());
        }

        public void Disable()
        {
            enabled = false;
            _actions.ForEach(a => a.Disable());
        }

        public InputAction FindAction(string nameOrId, bool throwIfNotFound = false) =>
            _actions.FirstOrDefault(a => a.name == nameOrId) ??
            (throwIfNotFound ? throw new ArgumentException($"Cannot find action '{nameOrId}'") : (InputAction)null);
    }

    public class InputAction
    {
        private readonly string _type;
        private object _value;

        public InputAction(string name, string type)
        {
            this.name = name;
            _type = type;
        }

        public struct CallbackContext { }

        public string name { get; }
        public bool enabled { get; private set; }
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        /// <summary>The value while the action is enabled; a button reads 1 while it is held.</summary>
        public TValue ReadValue<TValue>() where TValue : struct => enabled && _value is TValue value ? value : default;

        /// <summary>Stand-in call: a button goes down, or a value control moves to its full value.</summary>
        public void Press() => Set(1f);

        public void Release() => Set(_type == "Button" ? 0f : (object)null);

        /// <summary>Stand-in call: sets the control's value; non-default values perform, the default cancels.</summary>
        public void Set(object value)
        {
            _value = value;
            if (!enabled) return;
            var isDefault = value == null || value.Equals(Activator.CreateInstance(value.GetType()));
            (isDefault ? canceled : performed)?.Invoke(new CallbackContext());
        }
    }

    public class ButtonControl
    {
        internal static readonly List<ButtonControl> All = new List<ButtonControl>();
        public ButtonControl() => All.Add(this);

        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame { get; private set; }
        public bool wasReleasedThisFrame { get; private set; }

        /// <summary>Stand-in call: the button goes down; wasPressedThisFrame lasts to the end of the next frame.</summary>
        public void Press()
        {
            wasPressedThisFrame |= !isPressed;
            isPressed = true;
        }

        public void Release()
        {
            wasReleasedThisFrame |= isPressed;
            isPressed = false;
        }

        internal static void EndFrame() => All.ForEach(b => b.wasPressedThisFrame = b.wasReleasedThisFrame = false);
    }

    public class KeyControl : ButtonControl { }

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();
        public KeyControl rKey { get; } = new KeyControl();
        public KeyControl vKey { get; } = new KeyControl();
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public ButtonControl leftButton { get; } = new ButtonControl();
        public ButtonControl rightButton { get; } = new ButtonControl();
    }
}
