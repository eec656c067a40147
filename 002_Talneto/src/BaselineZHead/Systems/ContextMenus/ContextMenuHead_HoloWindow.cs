using Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem;
using Talneto.BaselineZ.Platform.Unity.Selection;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// Menu of a room window, which exposes the window to its controls; its close-window button
    /// closes the window for everyone, and the menu with it.
    /// </summary>
    public class ContextMenuHead_HoloWindow : ContextMenuHead
    {
        [SerializeField] private UnityEngine.UI.Button m_closeWindowButton;

        public HoloWindow TargetHoloWindow { get; private set; }

        protected override void SetTarget(Selectable selectable)
        {
            TargetHoloWindow = selectable.GetComponent<HoloWindow>();
            base.SetTarget(selectable);
            m_closeWindowButton.onClick.AddListener(() =>
            {
                TargetHoloWindow.Close();
                CloseMenu();
            });
        }
    }
}
