using System;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// What the user selected, clicked last and points at; nothing until the first click. A click
    /// selects what it hit unless a modelling mode takes the clicks. The selected object gets its
    /// context menu until the selection changes; a second click on it deselects it, or opens its menu
    /// again once that was closed.
    /// </summary>
    public class SelectHoverService : ISelectHoverService
    {
        private readonly IContextMenuRequestService m_contextMenuRequestService;
        private ContextMenuBase m_contextMenu;

        /// <summary>
        /// The selection, and its menu, go when a project starts closing.
        /// </summary>
        public SelectHoverService(IContextMenuRequestService contextMenuRequestService, IProjectOpenAndCloseService projectOpenAndCloseService)
        {
            m_contextMenuRequestService = contextMenuRequestService;
            projectOpenAndCloseService.OnStartProjectClosing += () => SetSelection(null);
        }

        public event Action<Selectable> OnSelected;

        public event Action<HitEventData> OnObjectClicked;

        public event Action<HitEventData> OnObjectHoverEnter;

        public HitEventData LastObjectClick { get; private set; } = new HitEventData();

        public Selectable CurrentSelection { get; private set; }

        /// <summary>
        /// Whether a click changes the selection.
        /// </summary>
        public bool SelectOnClick { get; set; } = true;

        /// <summary>
        /// Called by a pointer that comes to rest on an object.
        /// </summary>
        public void HoverEnter(HitEventData hit)
        {
            OnObjectHoverEnter?.Invoke(hit);
        }

        public void ObjectClicked(HitEventData hitEventData)
        {
            LastObjectClick = hitEventData;
            OnObjectClicked?.Invoke(hitEventData);
            if (!SelectOnClick)
            {
                return;
            }

            var selectable = hitEventData.TargetSelectable;
            if (selectable != null && selectable == CurrentSelection)
            {
                bool menuWasOpen = MenuOpen;
                SetSelection(null);
                if (menuWasOpen)
                {
                    return;
                }
            }

            SetSelection(selectable);
        }

        /// <summary>
        /// Selecting what is already selected changes nothing.
        /// </summary>
        public void SetSelection(Selectable selectable)
        {
            if (selectable == CurrentSelection)
            {
                return;
            }

            if (MenuOpen)
            {
                m_contextMenu.CloseMenu();
            }

            m_contextMenu = null;
            CurrentSelection = selectable;
            OnSelected?.Invoke(selectable);
            if (selectable != null)
            {
                m_contextMenuRequestService.RequestMenu(selectable, selectable.ContextMenuType, menu => m_contextMenu = menu);
            }
        }

        private bool MenuOpen => m_contextMenu != null && m_contextMenu.IsOpen;
    }
}
