// Stand-in for Unity's Input System package (no real devices here): host-fed devices whose button edges drive the actions bound to them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem {
    public enum InputDeviceChange { Added, Removed, Disconnected, Reconnected, Enabled, Disabled }
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Started, Performed, Canceled }

    public static class InputSystem {
        static readonly List<InputDevice> list = new List<InputDevice>();
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        internal static Mouse mouse;
        internal static Keyboard keyboard;

        static InputSystem() {
            AddDevice(new Mouse());
            AddDevice(new Keyboard());
        }

        public static IReadOnlyList<InputDevice> devices => list;
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        internal static void Hook() {
            EngineHost.InputUpdate -= Update;
            EngineHost.InputUpdate += Update;
        }

        /// <summary>Host: Added, or Reconnected after RemoveDevice(d, true).</summary>
        public static T AddDevice<T>(T device) where T : InputDevice {
            Hook();
            if (list.Contains(device)) return device;
            list.Add(device);
            if (device is Mouse m) mouse = m;
            if (device is Keyboard k) keyboard = k;
            onDeviceChange?.Invoke(device, device.disconnected ? InputDeviceChange.Reconnected : InputDeviceChange.Added);
            device.disconnected = false;
            return device;
        }

        public static void RemoveDevice(InputDevice device, bool disconnected = false) {
            if (!list.Remove(device)) return;
            device.disconnected = disconnected;
            if (device == mouse) mouse = null;
            if (device == keyboard) keyboard = null;
            onDeviceChange?.Invoke(device, disconnected ? InputDeviceChange.Disconnected : InputDeviceChange.Removed);
        }

        public static void EnableDevice(InputDevice device) => SetEnabled(device, true);
        public static void DisableDevice(InputDevice device) => SetEnabled(device, false);

        static void SetEnabled(InputDevice device, bool on) {
            if (device.enabled == on) return;
            device.enabled = on;
            onDeviceChange?.Invoke(device, on ? InputDeviceChange.Enabled : InputDeviceChange.Disabled);
        }

        /// <summary>The frame's input step (on EngineHost.InputUpdate): button edges (the mouse's from legacy Input; a disabled
        /// device reads as released), then the enabled actions bound to the buttons that changed.</summary>
        public static void Update() {
            if (mouse != null) {
                mouse.leftButton.raw = Input.GetMouseButton(0);
                mouse.rightButton.raw = Input.GetMouseButton(1);
            }
            var changed = list.ToArray().SelectMany(d => d.buttons.Values.Where(b => b.Step(d.enabled))).ToList();
            foreach (var b in changed)
                foreach (var a in enabledActions.ToArray())
                    if (a.enabled && a.Matches(b)) a.OnButton(b);
        }

        /// <summary>Host: fires the enabled "map/action" of every active PlayerInput's asset as a device would
        /// (control: the keyboard, else the mouse).</summary>
        public static void SendAction(string map, string action, InputActionPhase phase, object value = null) {
            var seen = new HashSet<InputAction>();
            foreach (var pi in Object.FindObjectsOfType<PlayerInput>()) {
                var a = pi.isActiveAndEnabled ? pi.actions?.FindActionMap(map)?.FindAction(action) : null;
                if (a != null && a.enabled && seen.Add(a)) a.Fire(phase, value, (InputDevice)keyboard ?? mouse);
            }
        }
    }

    public class InputControl {
        internal InputControl(InputDevice device, string name) {
            this.device = device ?? (InputDevice)this;
            this.name = name;
        }

        public InputDevice device { get; }
        public string name { get; protected set; }
        public override string ToString() => device == this ? name : device.name + "/" + name;
    }

    public class ButtonControl : InputControl {
        internal bool raw;
        internal ButtonControl(InputDevice device, string name) : base(device, name) { }

        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame { get; private set; }
        public bool wasReleasedThisFrame { get; private set; }

        internal bool Step(bool deviceEnabled) {
            var now = raw && deviceEnabled;
            wasPressedThisFrame = now && !isPressed;
            wasReleasedThisFrame = !now && isPressed;
            isPressed = now;
            return wasPressedThisFrame || wasReleasedThisFrame;
        }
    }

    public class Vector2Control : InputControl {
        internal Vector2Control(InputDevice device, string name) : base(device, name) { }
        /// <summary>
        /// Every Vector2Control reads legacy Input.mousePosition here, whatever device or name it
        /// has, whereas Unity reads the control's own state.
        /// </summary>
        public Vector2 ReadValue() => Input.mousePosition;
    }

    public class InputDevice : InputControl {
        static int nextId = 1;
        internal readonly Dictionary<string, ButtonControl> buttons = new Dictionary<string, ButtonControl>();
        internal bool disconnected;

        public InputDevice() : base(null, null) { name = GetType().Name; }

        public int deviceId { get; } = nextId++;
        public bool enabled { get; internal set; } = true;

        internal ButtonControl Button(string control) => buttons.TryGetValue(control, out var b) ? b : buttons[control] = new ButtonControl(this, control);

        /// <summary>Host: holds a button down or lets it go, seen at the next frame; controls ("buttonSouth", "start",
        /// "space"...) are made on first use. The mouse buttons follow legacy Input instead.</summary>
        public void SetButton(string control, bool pressed) {
            InputSystem.Hook();
            Button(control).raw = pressed;
        }
    }

    public class Mouse : InputDevice {
        public Mouse() {
            position = new Vector2Control(this, "position");
            Button("leftButton");
            Button("rightButton");
        }

        public static Mouse current { get { InputSystem.Hook(); return InputSystem.mouse; } }
        public Vector2Control position { get; }
        public ButtonControl leftButton => buttons["leftButton"];
        public ButtonControl rightButton => buttons["rightButton"];
    }

    public class Keyboard : InputDevice { }
    /// <summary>
    /// Unlike Unity's Gamepad, none of its buttons exist until SetButton names them, and there is
    /// no Gamepad.current.
    /// </summary>
    public class Gamepad : InputDevice { }

    public class InputAction {
        readonly string binding;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null) {
            this.name = name;
            this.type = type;
            this.binding = binding;
        }

        public string name { get; }
        public InputActionType type { get; }
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        public event Action<CallbackContext> started, performed, canceled;

        /// <summary>The current devices' buttons that the binding matches.</summary>
        public IReadOnlyList<InputControl> controls => InputSystem.devices.SelectMany(d => d.buttons.Values).Where(Matches).ToList();

        public void Enable() {
            if (enabled) return;
            enabled = true;
            InputSystem.enabledActions.Add(this);
            InputSystem.Hook();
        }

        /// <summary>
        /// No canceled callback fires for an action held down when it is disabled, unlike Unity,
        /// which cancels an in-progress action.
        /// </summary>
        public void Disable() {
            enabled = false;
            InputSystem.enabledActions.Remove(this);
        }

        /// <summary>Binding "/device/control": "*", a device name or &lt;layout&gt;; then "*", "&lt;button&gt;" or a control name.</summary>
        internal bool Matches(InputControl control) {
            // Only a two-part path matches, so Unity's usages, deeper control paths and composite
            // bindings never match here.
            var p = (binding ?? "").Trim('/').Split('/');
            return p.Length == 2 && Is(p[0], control.device.name, control.device.GetType().Name) && Is(p[1], control.name, "button");
        }

        static bool Is(string pattern, string a, string b) => (pattern = pattern.Trim('<', '>')) == "*" || pattern == a || pattern == b;

        /// <summary>PassThrough performs on each press; other types start and perform on press, cancel on release.</summary>
        internal void OnButton(ButtonControl button) {
            var pass = type == InputActionType.PassThrough;
            if (button.isPressed && !pass) Fire(InputActionPhase.Started, 1f, button);
            if (button.isPressed) Fire(InputActionPhase.Performed, 1f, button);
            else if (!pass) Fire(InputActionPhase.Canceled, 0f, button);
        }

        internal void Fire(InputActionPhase phase, object value, InputControl control) {
            var handler = phase == InputActionPhase.Started ? started : phase == InputActionPhase.Performed ? performed : canceled;
            try { handler?.Invoke(new CallbackContext { action = this, phase = phase, value = value, control = control }); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public override string ToString() => actionMap != null ? actionMap.name + "/" + name : name;

        public struct CallbackContext {
            internal object value;
            public InputAction action { get; internal set; }
            public InputActionPhase phase { get; internal set; }
            public InputControl control { get; internal set; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            public Type valueType => value?.GetType();

            /// <summary>The value sent; default when none or of another type.</summary>
            public T ReadValue<T>() where T : struct => value is T t ? t : default;

            /// <summary>A bool, or a number of at least 0.5; with no value, whether started or performed.</summary>
            public bool ReadValueAsButton() => value == null ? started || performed : value is bool b ? b : value is IConvertible c && c.ToSingle(null) >= 0.5f;
        }
    }

    public class InputActionMap {
        readonly List<InputAction> list = new List<InputAction>();

        public InputActionMap(string name = null) { this.name = name; }

        public string name { get; }
        /// <summary>
        /// Exact, case-sensitive name match only, whereas Unity also accepts an action id and
        /// ignores case.
        /// </summary>
        public InputAction FindAction(string actionNameOrId) => list.FirstOrDefault(a => a.name == actionNameOrId);

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null) {
            list.Add(new InputAction(name, type, binding) { actionMap = this });
            return list[list.Count - 1];
        }

        public void Enable() { foreach (var a in list) a.Enable(); }
        public void Disable() { foreach (var a in list) a.Disable(); }
    }

    public class InputActionAsset : ScriptableObject {
        readonly List<InputActionMap> maps = new List<InputActionMap>();

        public IReadOnlyList<InputActionMap> actionMaps => maps;
        /// <summary>
        /// Likewise only an exact, case-sensitive name, whereas Unity also matches ids and ignores
        /// case.
        /// </summary>
        public InputActionMap FindActionMap(string nameOrId) => maps.FirstOrDefault(m => m.name == nameOrId);

        public InputActionMap AddActionMap(string name) {
            maps.Add(new InputActionMap(name));
            return maps[maps.Count - 1];
        }
    }

    public class PlayerInput : MonoBehaviour {
        InputActionAsset asset;
        InputActionMap current;

        /// <summary>Host: the map that OnEnable switches on (the first map when unset).</summary>
        public string defaultActionMap;
        /// <summary>
        /// Has no effect here, nor does defaultControlScheme beyond the name reported below:
        /// devices are never paired and schemes never switch.
        /// </summary>
        public bool neverAutoSwitchControlSchemes;
        public string defaultControlScheme;
        /// <summary>
        /// A fixed name when unset, not the scheme of paired devices as in Unity.
        /// </summary>
        public string currentControlScheme => defaultControlScheme ?? "Mouse&Keyboard";

        public InputActionAsset actions {
            get => asset;
            set { asset = value; if (isActiveAndEnabled) OnEnable(); }
        }

        /// <summary>Disables the previous current map (of any asset, as Unity does) and this asset's other maps, then
        /// enables this map's actions.</summary>
        public InputActionMap currentActionMap {
            get => current;
            set {
                if (current != value) current?.Disable();
                current = value;
                foreach (var m in asset?.actionMaps ?? new InputActionMap[0]) if (m != value) m.Disable();
                value?.Enable();
            }
        }

        /// <summary>Host: binds a handler to "Map/Action" like an "Invoke Unity Events" entry (called on started, performed,
        /// canceled); a missing asset, map or action is added.</summary>
        public void AddActionEvent(string mapAndAction, Action<InputAction.CallbackContext> handler) {
            var p = mapAndAction.Split('/');
            if (asset == null) asset = ScriptableObject.CreateInstance<InputActionAsset>();
            var map = asset.FindActionMap(p[0]) ?? asset.AddActionMap(p[0]);
            var action = map.FindAction(p[1]) ?? map.AddAction(p[1]);
            action.started += handler;
            action.performed += handler;
            action.canceled += handler;
            if (isActiveAndEnabled && current == null) OnEnable();
            else if (isActiveAndEnabled && map == current) action.Enable();
        }

        void OnEnable() {
            InputSystem.Hook();
            if (asset != null) currentActionMap = asset.FindActionMap(defaultActionMap) ?? asset.actionMaps.FirstOrDefault();
        }

        void OnDisable() {
            foreach (var m in asset?.actionMaps ?? new InputActionMap[0]) m.Disable();
        }
    }
}
