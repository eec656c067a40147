// Stand-in for the Input System's actions (Unity, UnityEngine.InputSystem): an action holds the value the
// host feeds it and raises started/performed/canceled as its default interaction would; action
// references and properties point at such actions.
using System;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    /// <summary>
    /// An action. The host feeds its control's value with SetValue (or Press/Release for a button);
    /// while the action is enabled that drives the phase as the default interactions do:
    /// <list type="bullet">
    /// <item>Button: crossing the press point (0.5) raises started then performed; dropping below it
    /// raises canceled.</item>
    /// <item>Value: leaving zero raises started then performed, every further change performed, and
    /// returning to zero canceled.</item>
    /// <item>PassThrough: every value raises performed.</item>
    /// </list>
    /// A disabled action reads as default and raises nothing; disabling an action in progress cancels it.
    /// </summary>
    public sealed class InputAction
    {
        public const float DefaultPressPoint = 0.5f;

        private object m_value;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null,
            string interactions = null, string processors = null, string expectedControlType = null)
        {
            this.name = name ?? string.Empty;
            this.type = type;
            this.expectedControlType = expectedControlType;
        }

        public string name { get; }
        public InputActionType type { get; }
        public string expectedControlType { get; set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public bool enabled => phase != InputActionPhase.Disabled;

        /// <summary>Whether the host has fed the action a value since it was created.</summary>
        internal bool hasValue => m_value != null;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (enabled) return;
            phase = InputActionPhase.Waiting;
            // The initial state check: a value action already actuated when enabled starts right away.
            if (type == InputActionType.Value && Magnitude(m_value) > 0f) Drive(0f);
        }

        public void Disable()
        {
            if (!enabled) return;
            bool inProgress = phase == InputActionPhase.Started || phase == InputActionPhase.Performed;
            if (inProgress) Raise(InputActionPhase.Canceled, canceled);
            phase = InputActionPhase.Disabled;
        }

        /// <summary>The current value, or default while the action is disabled or has no value.</summary>
        public TValue ReadValue<TValue>() where TValue : struct => enabled ? Convert<TValue>(m_value) : default;

        public object ReadValueAsObject() => enabled ? m_value : null;

        /// <summary>Whether the control is actuated at least to the press point.</summary>
        public bool IsPressed() => enabled && Magnitude(m_value) >= DefaultPressPoint;

        /// <summary>Host-facing: the value the action's bound control now has.</summary>
        public void SetValue<TValue>(TValue value) where TValue : struct
        {
            float before = Magnitude(m_value);
            m_value = value;
            if (enabled) Drive(before);
        }

        /// <summary>Host-facing: fully presses the bound button.</summary>
        public void Press() => SetValue(1f);

        /// <summary>Host-facing: releases the bound button.</summary>
        public void Release() => SetValue(0f);

        private void Drive(float before)
        {
            float now = Magnitude(m_value);
            switch (type)
            {
                case InputActionType.PassThrough:
                    phase = InputActionPhase.Performed;
                    Raise(InputActionPhase.Performed, performed);
                    break;
                case InputActionType.Button:
                    if (now >= DefaultPressPoint && phase == InputActionPhase.Waiting)
                    {
                        Raise(InputActionPhase.Started, started);
                        Raise(InputActionPhase.Performed, performed);
                    }
                    else if (now < DefaultPressPoint && phase == InputActionPhase.Performed)
                    {
                        Raise(InputActionPhase.Canceled, canceled);
                    }
                    break;
                default:
                    if (now > 0f && phase == InputActionPhase.Waiting)
                    {
                        Raise(InputActionPhase.Started, started);
                        Raise(InputActionPhase.Performed, performed);
                    }
                    else if (now > 0f)
                    {
                        Raise(InputActionPhase.Performed, performed);
                    }
                    else if (before > 0f && phase == InputActionPhase.Performed)
                    {
                        Raise(InputActionPhase.Canceled, canceled);
                    }
                    break;
            }
        }

        /// <summary>Moves to the phase and tells the listeners; after canceled the action waits again.</summary>
        private void Raise(InputActionPhase newPhase, Action<CallbackContext> handlers)
        {
            phase = newPhase;
            var context = new CallbackContext(this, newPhase);
            if (handlers != null)
            {
                foreach (Action<CallbackContext> handler in handlers.GetInvocationList())
                {
                    try
                    {
                        handler(context);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            if (newPhase == InputActionPhase.Canceled && phase == InputActionPhase.Canceled) phase = InputActionPhase.Waiting;
        }

        private TValue Convert<TValue>(object value) where TValue : struct
        {
            switch (value)
            {
                case null: return default;
                case TValue typed: return typed;
                case bool b when typeof(TValue) == typeof(float): return (TValue)(object)(b ? 1f : 0f);
                default:
                    throw new InvalidOperationException(
                        $"Cannot read value of type '{typeof(TValue).Name}' from action '{name}' whose control gives values of type '{value.GetType().Name}'");
            }
        }

        private static float Magnitude(object value)
        {
            switch (value)
            {
                case null: return 0f;
                case bool b: return b ? 1f : 0f;
                case float f: return Math.Abs(f);
                case double d: return (float)Math.Abs(d);
                case int i: return Math.Abs(i);
                case Vector2 v2: return v2.magnitude;
                case Vector3 v3: return v3.magnitude;
                default: return 1f;
            }
        }

        public override string ToString() => $"{name} ({type}, {phase})";

        /// <summary>What a started, performed or canceled listener is told.</summary>
        public readonly struct CallbackContext
        {
            internal CallbackContext(InputAction action, InputActionPhase phase)
            {
                this.action = action;
                this.phase = phase;
                time = Time.realtimeSinceStartupAsDouble;
            }

            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public double time { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;

            public TValue ReadValue<TValue>() where TValue : struct => action == null ? default : action.ReadValue<TValue>();
            public object ReadValueAsObject() => action?.ReadValueAsObject();

            public override string ToString() => $"{{ action={action} phase={phase} }}";
        }
    }

    /// <summary>An asset that points at an action.</summary>
    public class InputActionReference : ScriptableObject
    {
        private InputAction m_action;

        public InputAction action => m_action;

        public void Set(InputAction action) => m_action = action;

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.Set(action);
            reference.name = action?.name ?? string.Empty;
            return reference;
        }

        public static implicit operator InputAction(InputActionReference reference) => reference?.action;
    }

    /// <summary>An action given either directly or through a reference.</summary>
    [Serializable]
    public struct InputActionProperty : IEquatable<InputActionProperty>
    {
        [SerializeField] private InputAction m_Action;
        [SerializeField] private InputActionReference m_Reference;

        public InputActionProperty(InputAction action)
        {
            m_Action = action;
            m_Reference = null;
        }

        public InputActionProperty(InputActionReference reference)
        {
            m_Action = null;
            m_Reference = reference;
        }

        public InputAction action => m_Reference != null ? m_Reference.action : m_Action;
        public InputActionReference reference => m_Reference;

        public bool Equals(InputActionProperty other) => ReferenceEquals(m_Action, other.m_Action) && m_Reference == other.m_Reference;
        public override bool Equals(object obj) => obj is InputActionProperty other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(m_Action, m_Reference);
        public static bool operator ==(InputActionProperty a, InputActionProperty b) => a.Equals(b);
        public static bool operator !=(InputActionProperty a, InputActionProperty b) => !a.Equals(b);
    }
}
