using System;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// What the user selected, clicked last and points at; nothing until the first click. A click
    /// selects what it hit unless a modelling mode takes the clicks.
    /// </summary>
    public class SelectHoverService : ISelectHoverService
    {
        public event Action<Selectable> OnSelected;

        public event Action<HitEventData> OnObjectClicked;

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

        /// <summary>
        /// Whether a click changes the selection.
        /// </summary>
        public bool SelectOnClick { get; set; } = true;

        /// <summary>
        /// Selecting what is already selected changes nothing.
        /// </summary>
        public void SetSelection(Selectable selectable)
        {
            if (selectable == CurrentSelection)
            {
                return;
            }
            CurrentSelection = selectable;
            OnSelected?.Invoke(selectable);
        }

        /// <summary>
        /// The pointer clicked an object.
        /// </summary>
        public void ObjectClicked(HitEventData hit)
        {
            LastObjectClick = hit;
            OnObjectClicked?.Invoke(hit);
            if (SelectOnClick)
            {
                SetSelection(hit.TargetSelectable);
            }
        }
    }
}
