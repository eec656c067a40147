using System;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// What the user selected, clicked last and points at; nothing until the first click.
    /// </summary>
    public class SelectHoverService : ISelectHoverService
    {
        public HitEventData LastObjectClick { get; private set; } = new HitEventData();

        public Selectable CurrentSelection { get; private set; }

        public event Action<HitEventData> OnObjectHoverEnter;

        /// <summary>
        /// Called by a pointer that comes to rest on an object.
        /// </summary>
        public void HoverEnter(HitEventData hit)
        {
            OnObjectHoverEnter?.Invoke(hit);
        }
    }
}
