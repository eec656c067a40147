/*
 * Context menu toggle that shows or hides the menu's target holo window, with the toggle on while
 * the window is hidden.
 */
using Talneto.BaselineZ.Platform.Unity.Selection;
using NaughtyAttributes;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    public class WindowVisibilityToggle : ContextMenuToggleBase<ContextMenuHead_HoloWindow>
    {
        protected override void OnClicked()
        {
            m_contextMenu.TargetHoloWindow.Toggle();
        }
        
        protected override void OnTargetSet(Selectable selectable)
        {
            // Subscribes first and then syncs once with the current IsVisible value.
            m_contextMenu.TargetHoloWindow.VisibilityHandler.OnVisibilityChanged += OnVisibilityChanged;
            OnVisibilityChanged(m_contextMenu.TargetHoloWindow.IsVisible);
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_contextMenu.TargetHoloWindow.VisibilityHandler.OnVisibilityChanged -= OnVisibilityChanged;
        }
        
        private void OnVisibilityChanged(bool value)
        {
            // Inverted: a visible window gives an off toggle, and a hidden window gives an on
            // toggle.
            SetToggle(!value);
        }
    }
}
