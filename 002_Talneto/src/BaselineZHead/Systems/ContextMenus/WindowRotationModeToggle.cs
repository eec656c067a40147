/*
 * Context menu button for a holo window that switches the window's rotation mode and shows an icon
 * and tooltip for that mode. On target set, it finds the WindowRotationModeHandler in the
 * selectable's parents, subscribes to its mode changes and syncs right away. Clicks ask the
 * handler to switch modes. The resulting event updates the icons.
 */
using Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Systems.Tooltip;
using NaughtyAttributes;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    public class WindowRotationModeToggle : ContextMenuButtonBase<ContextMenuHead_HoloWindow>
    {
        [Space]
        public string SetHorizontalText = "Flip Horizontal";
        public string SetVerticalText = "Flip Vertical";
        public string SetFreeRotateText = "Rotate Freely";

        [Header("References")]
        public GameObject HorizontalIcon;
        public GameObject VerticalIcon;
        public GameObject FreeRotateIcon;
        public Tooltip Tooltip;

        [Header("Debug Info")]
        [ReadOnly] public WindowRotationMode RotationMode;
        /// <summary>
        /// Filled in on target set; it stays null if the selectable has no handler in its parents,
        /// in which case an error is logged.
        /// </summary>
        [ReadOnly] public WindowRotationModeHandler m_rotationModeHandler;
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The Unity object check skips unsubscribing when no handler was found or the handler
            // has already been destroyed.
            if (m_rotationModeHandler)
            {
                m_rotationModeHandler.OnRotationMode -= RotationModeChanged;
            }
        }
        
        protected override void OnTargetSet(Selectable selectable)
        {
            // The search includes inactive parent objects.
            m_rotationModeHandler = selectable.GetComponentInParent<WindowRotationModeHandler>(true);

            if (m_rotationModeHandler != null)
            {
                m_rotationModeHandler.OnRotationMode += RotationModeChanged;
                // Calls the change handler once by hand so the icon matches the current mode
                // before any event arrives.
                RotationModeChanged(m_rotationModeHandler.RotationMode);
            }
            else
            {
                Debug.LogError("Did not find a WindowRotationModeHandler", selectable);
            }
        }

        protected override void OnClicked()
        {
            // The icon does not change here; it updates when the handler raises OnRotationMode.
            m_rotationModeHandler.SwitchRotationMode();
        }
        
        private void RotationModeChanged(WindowRotationMode rotationMode)
        {
            RotationMode = rotationMode;
            SetToggleIcon();
        }
        
        /// <summary>
        /// Turns off all three icons first, then turns on exactly one, chosen by whether the window
        /// is 3D and whether the mode is Horizontal.
        /// </summary>
        private void SetToggleIcon()
        {
            VerticalIcon.SetActive(false);
            HorizontalIcon.SetActive(false);
            FreeRotateIcon.SetActive(false);

            if (m_rotationModeHandler.Window.Is3D)
            {
                // For 3D windows in Horizontal mode, the free-rotate icon and text are shown; any
                // other mode shows the horizontal icon and text.
                if (RotationMode == WindowRotationMode.Horizontal)
                {
                    Tooltip.Text = SetFreeRotateText;
                    FreeRotateIcon.SetActive(true);
                }
                else
                {
                    Tooltip.Text = SetHorizontalText;
                    HorizontalIcon.SetActive(true);
                }
            }
            else
            {
                if (RotationMode == WindowRotationMode.Horizontal)
                {
                    Tooltip.Text = SetHorizontalText;
                    VerticalIcon.SetActive(true);
                }
                else
                {
                    Tooltip.Text = SetVerticalText;
                    HorizontalIcon.SetActive(true);
                }
            }
        }
    }
}
