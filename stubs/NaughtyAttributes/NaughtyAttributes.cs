// Stand-in for NaughtyAttributes (Denis Rizov): inspector attributes; they only carry what the editor would show.
using System;

namespace NaughtyAttributes
{
    public enum EInfoBoxType { Normal, Warning, Error }

    /// <summary>Shows the method as an inspector button labelled Text (the method name when null).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text = null) { Text = text; }

        public string Text { get; }
    }

    /// <summary>Shows the member only while the named bool field, property or method is true.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition) { Condition = condition; }

        public string Condition { get; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InfoBoxAttribute : Attribute
    {
        public InfoBoxAttribute(string text, EInfoBoxType type = EInfoBoxType.Normal)
        {
            Text = text;
            Type = type;
        }

        public string Text { get; }

        public EInfoBoxType Type { get; }
    }

    /// <summary>Shows a non-serialized field's value, read-only.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ShowNonSerializedFieldAttribute : Attribute { }

    /// <summary>Calls the named method when the field is edited in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string callbackName) { CallbackName = callbackName; }

        public string CallbackName { get; }
    }

    /// <summary>Picks a scene of the build by name (string field) or index (int field).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SceneAttribute : Attribute { }

    /// <summary>Shows the referenced ScriptableObject's fields inline.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ExpandableAttribute : Attribute { }

    /// <summary>Edits a [Flags] enum as a set of toggles.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EnumFlagsAttribute : Attribute { }
}
