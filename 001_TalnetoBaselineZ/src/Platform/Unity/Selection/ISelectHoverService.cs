using System;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// What the user selected and clicked last.
    /// </summary>
    public interface ISelectHoverService
    {
        event Action<Selectable> OnSelected;

        event Action<HitEventData> OnObjectClicked;

        HitEventData LastObjectClick { get; }

        Selectable CurrentSelection { get; }

        void SetSelection(Selectable selectable);
    }
}
