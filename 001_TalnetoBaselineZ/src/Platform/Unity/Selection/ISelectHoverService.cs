using System;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// What the user selected, clicked last and points at.
    /// </summary>
    public interface ISelectHoverService
    {
        HitEventData LastObjectClick { get; }

        Selectable CurrentSelection { get; }

        /// <summary>
        /// A pointer came to rest on an object.
        /// </summary>
        event Action<HitEventData> OnObjectHoverEnter;

        /// <summary>
        /// The user clicked an object: it becomes the selection.
        /// </summary>
        void ObjectClicked(HitEventData hitEventData);
    }
}
