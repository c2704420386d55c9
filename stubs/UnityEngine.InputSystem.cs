// Stands in for the Input System package API of Unity (UnityEngine.InputSystem), not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly IList<TValue> m_Array;
        internal ReadOnlyArray(IList<TValue> array) { m_Array = array; }
        public int Count => m_Array == null ? 0 : m_Array.Count;
        public TValue this[int index] => m_Array[index];
        public IEnumerator<TValue> GetEnumerator() { for (int i = 0; i < Count; i++) yield return m_Array[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct InputBinding
    {
        public string name { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public string effectivePath => overridePath ?? path;
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }
    }

    public sealed class InputAction
    {
        public struct CallbackContext
        {
            internal InputAction m_Action;
            internal InputActionPhase m_Phase;
            internal float m_Value;
            public InputAction action => m_Action;
            public InputActionPhase phase => m_Phase;
            public bool started => m_Phase == InputActionPhase.Started;
            public bool performed => m_Phase == InputActionPhase.Performed;
            public bool canceled => m_Phase == InputActionPhase.Canceled;
            /// <summary>
            /// Values are held only as float, so ReadValue of any other type, such as Vector2 or
            /// int, throws InvalidCastException here, while Unity reads the bound control's own
            /// value type.
            /// </summary>
            public TValue ReadValue<TValue>() where TValue : struct => (TValue)(object)m_Value;
        }

        internal InputBinding[] m_Bindings = new InputBinding[0];
        internal bool m_Enabled;
        internal float m_Value;

        public InputAction(string name = null, InputActionType type = default, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null) this.AddBinding(binding);
        }

        public string name { get; }
        /// <summary>
        /// The type is stored but never read, so every action goes through the same started,
        /// performed and canceled steps, while in Unity the phases depend on the type.
        /// </summary>
        public InputActionType type { get; }
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_Bindings);
        public bool enabled => m_Enabled;
        public event Action<CallbackContext> started, performed, canceled;

        public TValue ReadValue<TValue>() where TValue : struct => (TValue)(object)m_Value;

        public void Enable()
        {
            if (m_Enabled) return;
            m_Enabled = true;
            m_Value = 0;
            InputSystemHost.s_Enabled.Add(this);
        }

        public void Disable()
        {
            if (!m_Enabled) return;
            m_Enabled = false;
            InputSystemHost.s_Enabled.Remove(this);
            if (m_Value != 0) { m_Value = 0; Fire(canceled, InputActionPhase.Canceled); }
        }

        internal void Append(InputBinding binding)
        {
            Array.Resize(ref m_Bindings, m_Bindings.Length + 1);
            m_Bindings[m_Bindings.Length - 1] = binding;
        }

        /// <summary>
        /// Paths match only by case-insensitive string equality with the pressed path, while Unity
        /// resolves binding paths against devices, so wildcards and usages are not understood here.
        /// </summary>
        internal bool BoundTo(string path)
        {
            foreach (var b in m_Bindings)
                if (!b.isComposite && InputSystemHost.Same(b.effectivePath, path)) return true;
            return false;
        }

        // A button is 1 while any of its keys is held; a 1D axis is positive minus negative.
        internal void Refresh()
        {
            bool axis = false, any = false, pos = false, neg = false;
            foreach (var b in m_Bindings)
            {
                if (b.isComposite) { axis = true; continue; }
                if (!InputSystemHost.IsHeld(b.effectivePath)) continue;
                if (!b.isPartOfComposite) any = true;
                else if (InputSystemHost.Same(b.name, "positive")) pos = true;
                else if (InputSystemHost.Same(b.name, "negative")) neg = true;
            }
            float v = axis ? (pos ? 1 : 0) - (neg ? 1 : 0) : any ? 1 : 0;
            if (v == m_Value) return;
            float old = m_Value;
            m_Value = v;
            if (v == 0) { Fire(canceled, InputActionPhase.Canceled); return; }
            if (old == 0) Fire(started, InputActionPhase.Started);
            if (m_Enabled && m_Value == v) Fire(performed, InputActionPhase.Performed);
        }

        void Fire(Action<CallbackContext> e, InputActionPhase phase) =>
            e?.Invoke(new CallbackContext { m_Action = this, m_Phase = phase, m_Value = m_Value });
    }

    public sealed class InputActionMap
    {
        internal readonly List<InputAction> m_Actions = new List<InputAction>();
        public InputActionMap(string name = null) { this.name = name; }
        public string name { get; }
        public ReadOnlyArray<InputAction> actions => new ReadOnlyArray<InputAction>(m_Actions);
        public bool enabled => m_Actions.Exists(a => a.enabled);
        public void Enable() { foreach (var a in m_Actions) a.Enable(); }
        public void Disable() { foreach (var a in m_Actions) a.Disable(); }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            var a = m_Actions.Find(x => InputSystemHost.Same(x.name, actionNameOrId));
            if (a == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in map '{name}'");
            return a;
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        internal readonly List<InputActionMap> m_ActionMaps = new List<InputActionMap>();

        public InputAction this[string actionNameOrId] =>
            FindAction(actionNameOrId) ?? throw new KeyNotFoundException($"Cannot find action '{actionNameOrId}'");

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            var m = m_ActionMaps.Find(x => InputSystemHost.Same(x.name, nameOrId));
            if (m == null && throwIfNotFound) throw new ArgumentException($"Cannot find action map '{nameOrId}'");
            return m;
        }

        /// <summary>
        /// Maps and actions are found by name only, while Unity also accepts their IDs.
        /// </summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            int slash = actionNameOrId.IndexOf('/');
            foreach (var m in m_ActionMaps)
            {
                if (slash >= 0 && !InputSystemHost.Same(m.name, actionNameOrId.Substring(0, slash))) continue;
                var a = m.FindAction(slash >= 0 ? actionNameOrId.Substring(slash + 1) : actionNameOrId);
                if (a != null) return a;
            }
            if (throwIfNotFound) throw new ArgumentException($"Cannot find action '{actionNameOrId}'");
            return null;
        }
    }

    public class InputActionReference : ScriptableObject
    {
        InputAction m_Action;
        public InputAction action => m_Action;

        public static InputActionReference Create(InputAction action)
        {
            var r = CreateInstance<InputActionReference>();
            r.m_Action = action;
            return r;
        }
    }

    public static class InputActionSetupExtensions
    {
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            var map = new InputActionMap(name);
            asset.m_ActionMaps.Add(map);
            return map;
        }

        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default, string binding = null)
        {
            var action = new InputAction(name, type, binding);
            map.m_Actions.Add(action);
            return action;
        }

        public static BindingSyntax AddBinding(this InputAction action, string path)
        {
            action.Append(new InputBinding { path = path });
            return new BindingSyntax();
        }

        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite)
        {
            action.Append(new InputBinding { name = composite, path = composite, isComposite = true });
            return new CompositeSyntax(action);
        }

        public struct BindingSyntax { }

        public struct CompositeSyntax
        {
            readonly InputAction m_Action;
            internal CompositeSyntax(InputAction action) { m_Action = action; }

            public CompositeSyntax With(string name, string binding)
            {
                m_Action.Append(new InputBinding { name = name, path = binding, isPartOfComposite = true });
                return this;
            }
        }
    }

    public static class InputActionRebindingExtensions
    {
        /// <summary>
        /// The group argument is ignored here, while Unity limits the override to bindings in that
        /// group.
        /// </summary>
        public static void ApplyBindingOverride(this InputAction action, string newPath, string group = null, string path = null)
        {
            var b = action.m_Bindings;
            for (int i = 0; i < b.Length; i++)
                if (!b[i].isComposite && (path == null || InputSystemHost.Same(b[i].path, path))) b[i].overridePath = newPath;
        }

        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, InputBinding bindingOverride) =>
            action.m_Bindings[bindingIndex].overridePath = bindingOverride.overridePath;

        /// <summary>
        /// This starts even when the action is enabled, while Unity throws
        /// InvalidOperationException for an enabled action.
        /// </summary>
        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1) =>
            new RebindingOperation { action = action }.WithTargetBinding(bindingIndex);

        public sealed class RebindingOperation : IDisposable
        {
            int m_Target = -1;
            string m_CancelPath;
            Action<RebindingOperation> m_OnComplete, m_OnCancel;

            public InputAction action { get; internal set; }
            public RebindingOperation WithTargetBinding(int bindingIndex) { m_Target = bindingIndex; return this; }
            public RebindingOperation WithCancelingThrough(string binding) { m_CancelPath = binding; return this; }
            /// <summary>
            /// The wait time is ignored and the first press completes at once, while Unity waits
            /// that many seconds for a better match.
            /// </summary>
            public RebindingOperation OnMatchWaitForAnother(float seconds) => this;
            public RebindingOperation OnComplete(Action<RebindingOperation> callback) { m_OnComplete = callback; return this; }
            public RebindingOperation OnCancel(Action<RebindingOperation> callback) { m_OnCancel = callback; return this; }
            public RebindingOperation Start() { InputSystemHost.s_Rebinding = this; return this; }
            public void Dispose() { if (InputSystemHost.s_Rebinding == this) InputSystemHost.s_Rebinding = null; }

            internal void Take(string path)
            {
                if (m_CancelPath != null && InputSystemHost.Same(path, m_CancelPath)) { m_OnCancel?.Invoke(this); return; }
                action.m_Bindings[m_Target < 0 ? 0 : m_Target].overridePath = path;
                m_OnComplete?.Invoke(this);
            }
        }
    }

    /// <summary>
    /// No input is passed on to other scripts here as messages or events, while Unity's PlayerInput
    /// notifies them through its chosen behaviour, sending messages by default.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] private InputActionAsset m_Actions;
        [SerializeField] private string m_DefaultActionMap;
        private InputActionMap m_CurrentActionMap;

        public InputActionAsset actions { get => m_Actions; set => m_Actions = value; }
        public string defaultActionMap { get => m_DefaultActionMap; set => m_DefaultActionMap = value; }

        public InputActionMap currentActionMap
        {
            get => m_CurrentActionMap;
            set
            {
                var old = m_CurrentActionMap;
                m_CurrentActionMap = null;
                old?.Disable();
                m_CurrentActionMap = value;
                value?.Enable();
            }
        }

        public void SwitchCurrentActionMap(string mapNameOrId) => currentActionMap = m_Actions.FindActionMap(mapNameOrId, true);

        private void OnEnable()
        {
            if (m_CurrentActionMap == null && m_Actions != null && !string.IsNullOrEmpty(m_DefaultActionMap))
                SwitchCurrentActionMap(m_DefaultActionMap);
            else
                m_CurrentActionMap?.Enable();
        }

        private void OnDisable() => m_CurrentActionMap?.Disable();
    }

    // Keys pressed by the host reach the enabled actions bound to them; a pending rebinding takes the next press.
    internal static class InputSystemHost
    {
        static readonly HashSet<string> s_Held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<InputAction> s_Enabled = new List<InputAction>();
        internal static InputActionRebindingExtensions.RebindingOperation s_Rebinding;

        internal static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        internal static bool IsHeld(string path) => path != null && s_Held.Contains(path);

        internal static void Press(string path)
        {
            s_Held.Add(path);
            var op = s_Rebinding;
            if (op != null) { s_Rebinding = null; op.Take(path); return; }
            Deliver(path);
        }

        internal static void Release(string path)
        {
            if (s_Held.Remove(path)) Deliver(path);
        }

        internal static void Reset()
        {
            foreach (var a in s_Enabled) { a.m_Enabled = false; a.m_Value = 0; }
            s_Enabled.Clear();
            s_Held.Clear();
            s_Rebinding = null;
        }

        static void Deliver(string path)
        {
            foreach (var a in s_Enabled.ToArray())
                if (a.enabled && a.BoundTo(path)) a.Refresh();
        }
    }
}
