/*
 * Log toggle for a well bore target, where the selected view model is itself the well bore whose
 * logs are listed, so no extra lookup is needed.
 */
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.GameObjectComponents;
using Talneto.BaselineZ.Platform.Unity.Inspector;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// Manages everything related to the toggling of menu buttons.
    /// </summary>
    public class GeoModelWellBoreLogToggle : GeoModelLogToggle<WellBoreViewModel>
    {
        #region Properties

        /// <summary>
        /// The base OnTargetSet assigns ViewModel before the logs are read, so this is the current
        /// target's well bore.
        /// </summary>
        public override WellBoreViewModel WellBoreViewModel => ViewModel;

        #endregion
    }
}
