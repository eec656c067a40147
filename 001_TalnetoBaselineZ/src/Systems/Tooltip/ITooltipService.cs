using System;

namespace Talneto.BaselineZ.Systems.Tooltip
{
    /// <summary>
    /// The tooltip shown on the pointer, which other tooltips make way for.
    /// </summary>
    public interface ITooltipService
    {
        event Action<string> OnShowTooltipOnPointer;

        bool IsTooltipOnPointerShowing { get; }
    }
}
