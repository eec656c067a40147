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

        /// <summary>
        /// A pointer came to rest on an object.
        /// </summary>
        event Action<HitEventData> OnObjectHoverEnter;

        HitEventData LastObjectClick { get; }

        Selectable CurrentSelection { get; }

        void SetSelection(Selectable selectable);

        /// <summary>
        /// The user clicked an object: it becomes the selection.
        /// </summary>
        void ObjectClicked(HitEventData hitEventData);
    }
}
