/*
 * View model for an Area item built on ItemViewModel<Area>. The constructor passes the area and
 * the shared services to the base. Its only own behaviour is taking the default visibility from
 * the Area entry of the visibility settings.
 */
using System;
using Talneto.BaselineZ.Platform.Core.ExecutableCommands.Data;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Core.PropertyTemplates;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Data.DynamicProperties;
using Talneto.BaselineZ.Platform.Core;
using Talneto.BaselineZ.Platform.Unity.ViewModelAdmin;
using Talneto.BaselineZ.Platform.Unity.ViewModelAdmin.Data;
using Talneto.BaselineZ.Platform.Core.ExecutableCommands;
using Talneto.BaselineZ.Platform.Core.CommandSystem;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels
{
    [Serializable]
    public class AreaViewModel : ItemViewModel<Area>
    {
        /// <summary>
        /// Passes nine arguments to the base; unlike the surface view models, there is no
        /// IControl3DService in this chain.
        /// </summary>
        public AreaViewModel(Area area, IScalingService scalingService, IDisplayService displayService, IProjectService projectService, IUnitSystemService unitSystemService, DefaultVisibilitySettings visiblity, IColorSetService colorSetService, IUnityThreadHelperService threadHelper, IAdminViewModelRegistrationService adminService, ICommandBusWithSync commandBusWithSync) : base(area, scalingService, displayService, projectService, unitSystemService, visiblity, colorSetService, threadHelper, commandBusWithSync)
        {
        }

        protected override Visibility DefaultVisibility => m_visibility.Area;

    }
}
