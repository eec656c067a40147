using Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem;
using Talneto.BaselineZ.Platform.Unity.Selection;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// Menu of a PDF window: its control bar works the window's PDF controls.
    /// </summary>
    public class ContextMenuHead_PDF : ContextMenuHead_HoloWindow
    {
        [SerializeField] private PDFControlBar m_controlBar;

        protected override void SetTarget(Selectable selectable)
        {
            base.SetTarget(selectable);
            m_controlBar.SetPDFPlayerHandler(((PDFContainer)TargetHoloWindow.ContentContainer).ControlManager);
        }
    }
}
