/*
 * Context menu toggle for a grid menu that opens the time-step animation tool for that grid. In
 * Awake it finds the tool instance by exact type and mirrors the tool's on and off state. It
 * appears only when the grid has properties that form a time series, found either by series id or
 * by parsing property strings.
 */
using System.Linq;
using Talneto.BaselineZ.Geology.MRTK.Tools;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Geology.Unity.Services;
using Talneto.BaselineZ.Platform.Systems.TimeAnimations;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZPlatform.Systems.Tools;
using Assets.Talneto.BaselineZ.Platform.Unity.UIControl.Tools;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    public class TimeStepAnimationToolToggle : ContextMenuToggleBase<ContextMenuHead_Grid3D>
    {
        private TimeStepAnimationTool m_timeStepAnimationTool;
        private PropertyTimeSeriesResolver m_seriesResolver = new PropertyTimeSeriesResolver();
        private StringToPropertyTimeStepsResolver m_propertyStringHandler = new StringToPropertyTimeStepsResolver();

        protected override void Awake()
        {
            base.Awake();
            // Matches the exact runtime type, so subclasses of TimeStepAnimationTool are not
            // picked.
            m_timeStepAnimationTool = (TimeStepAnimationTool)ToolBase.Tools.FirstOrDefault(tool => tool.GetType() == typeof(TimeStepAnimationTool));

            SetToggle(m_timeStepAnimationTool.Tool.activeSelf);
            m_timeStepAnimationTool.OnToolToggled += OnToolToggled;
        }

        /// <summary>
        /// The toggle shows as on only while the tool is active and its active player is the one
        /// for this menu's grid item.
        /// </summary>
        private void OnToolToggled(bool toolToggled)
        {
            var correctPlayer = m_timeStepAnimationTool.ActivePlayer.Id == m_contextMenu.GridViewModel.Item.ItemId;
            SetToggle(toolToggled && correctPlayer);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_timeStepAnimationTool.OnToolToggled -= OnToolToggled;
        }

        protected override void OnClicked()
        {
            // Selects this grid's player before toggling, so the tool opens on the right grid.
            m_timeStepAnimationTool.SetPlayerById(m_contextMenu.GridViewModel.Item.ItemId, true);
            m_timeStepAnimationTool.ToggleTool();
        }

        protected override void OnTargetSet(Selectable selectable)
        {
            var hasTimeSeriesProperty = false;
            // The Length is int?, and null compares as false with > 0, so properties without a
            // resolvable series count as no steps.
            hasTimeSeriesProperty = m_contextMenu.GridViewModel.Properties
                .Select(property => m_seriesResolver.GetOrderedPropertiesBySeriesId(m_contextMenu.GridViewModel, property?.Property?.Series)?.Length)
                .Any(stepCount => stepCount > 0);

            if (!hasTimeSeriesProperty)
            {
                // The string-based fallback needs more than one step, unlike the series check
                // above, which needs at least one.
                hasTimeSeriesProperty = m_contextMenu.GridViewModel.Properties
                    .Select(property => m_propertyStringHandler.GetOrderedStepsByString(m_contextMenu.GridViewModel, property)?.Length)
                    .Any(stepCount => stepCount > 1);
            }

            gameObject.SetActive(hasTimeSeriesProperty);
        }
    }
}
