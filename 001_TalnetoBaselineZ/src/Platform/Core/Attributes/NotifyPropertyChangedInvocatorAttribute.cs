using System;

namespace Talneto.BaselineZ.Platform.Core.Attributes
{
    /// <summary>
    /// Marks the method that raises PropertyChanged, for code analysis.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
