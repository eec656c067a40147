using System;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// What the user selected, clicked last and points at; nothing until the first click. The selected
    /// object gets its context menu until the selection changes; a second click on it deselects it.
    /// </summary>
    public class SelectHoverService : ISelectHoverService
    {
        private readonly IContextMenuRequestService m_contextMenuRequestService;
        private ContextMenuBase m_contextMenu;

        public SelectHoverService(IContextMenuRequestService contextMenuRequestService)
        {
            m_contextMenuRequestService = contextMenuRequestService;
        }

        public HitEventData LastObjectClick { get; private set; } = new HitEventData();

        public Selectable CurrentSelection { get; private set; }

        public void ObjectClicked(HitEventData hitEventData)
        {
            LastObjectClick = hitEventData;
            var selectable = Selectable.GetSelectable(hitEventData.TargetObject);
            SetSelection(selectable == CurrentSelection && m_contextMenu != null && m_contextMenu.IsOpen ? null : selectable);
        }

        public void SetSelection(Selectable selectable)
        {
            if (m_contextMenu != null && m_contextMenu.IsOpen)
            {
                m_contextMenu.CloseMenu();
            }

            m_contextMenu = null;
            CurrentSelection = selectable;
            if (selectable != null)
            {
                m_contextMenuRequestService.RequestMenu(selectable, selectable.ContextMenuType, menu => m_contextMenu = menu);
            }
        }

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
