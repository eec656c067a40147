/*
 * Log toggle for a log set target that finds its well bore through the last clicked object instead
 * of the target's view model. After the base sets the log set view model, SetViewModel searches
 * the clicked object's parents for a WellBoreViewModelConnection. Without one, the button's game
 * object is deactivated. Otherwise the inherited OnTargetSet uses the found well bore to list its
 * log sets.
 */
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Viewer.Connections;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.GameObjectComponents;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using DG.Tweening;
using Zenject;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// Manages everything related to the toggling of menu buttons.
    /// </summary>
    public class GeoModelLogLogToggle : GeoModelLogToggle<LogSetViewModel>
    {
        #region Private Fields

        private WellBoreViewModel m_wellBoreViewModel;
        private ISelectHoverService m_selectHoverService;

        #endregion

        #region Properties

        /// <summary>
        /// Filled by SetViewModel, which the base calls before reading this property.
        /// </summary>
        public override WellBoreViewModel WellBoreViewModel => m_wellBoreViewModel;

        #endregion

        #region Zenject

        [Inject]
        private void Construct(ISelectHoverService selectHoverService)
        {
            m_selectHoverService = selectHoverService;
        }

        #endregion

        protected override void SetViewModel(Selectable selectable)
        {
            base.SetViewModel(selectable);

            // With no clicked object, the well bore from an earlier call is kept, and is null if
            // none was ever found.
            if (m_selectHoverService.LastObjectClick.TargetObject == null)
            {
                return;
            }

            // The true argument makes the search include inactive parents.
            var wellBoreConnection = m_selectHoverService.LastObjectClick.TargetObject.GetComponentInParent<WellBoreViewModelConnection>(true);
            if (wellBoreConnection == null)
            {
                gameObject.SetActive(false);
                return;
            }

            m_wellBoreViewModel = wellBoreConnection.ViewModel;
        }
    }
}
