/*
 * Overview step button for a chapter row. It adds a collapse button and an icon rotated to 0
 * degrees around Z when collapsed and 180 when expanded.
 */
using Talneto.BaselineZ.Geology.Unity.Runtime.Scripts.UIControl;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    public class OverviewChapterButton : OverviewStepButton
    {
        public Button collapseButton;
        public Image collapseIcon;

        public void SetCollapseToggle(bool isCollapsed)
        {
            collapseIcon.rectTransform.SetRotationZ(isCollapsed ? 0 : 180);
        }
    }
}
