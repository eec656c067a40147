using System;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// What the user selected, clicked last and points at.
    /// </summary>
    public interface ISelectHoverService
    {
        event Action<Selectable> OnSelected;

        event Action<HitEventData> OnObjectClicked;

        HitEventData LastObjectClick { get; }

        Selectable CurrentSelection { get; }

        /// <summary>
        /// A pointer came to rest on an object.
        /// </summary>
        event Action<HitEventData> OnObjectHoverEnter;

        void SetSelection(Selectable selectable);
    }
}
