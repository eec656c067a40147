using System;

namespace Talneto.BaselineZ.Systems.Tooltip
{
    /// <summary>
    /// The tooltip on the pointer; nothing here shows one.
    /// </summary>
    public class TooltipService : ITooltipService
    {
        public event Action<string> OnShowTooltipOnPointer;

        public bool IsTooltipOnPointerShowing { get; private set; }
    }
}
