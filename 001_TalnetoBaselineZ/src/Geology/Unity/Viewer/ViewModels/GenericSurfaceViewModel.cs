/*
 * Views a generic surface through SurfaceViewModel, so it gets the selected property name and its
 * clearing to null on reset to defaults, without adding any members.
 */
using System;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels
{
    /// <summary>
    /// View model for a generic surface.
    /// </summary>
    [Serializable]
    public class GenericSurfaceViewModel : SurfaceViewModel
    {
        /// <summary>
        /// Forwards every argument unchanged to SurfaceViewModel; the 3D control service is kept
        /// there in m_control3DService, and the remaining services go on to the item view model
        /// base.
        /// </summary>
        public GenericSurfaceViewModel(GenericSurface genericSurface, IScalingService scalingService, IDisplayService displayService, IProjectService projectService, IUnitSystemService unitSystemService, DefaultVisibilitySettings visibility, IColorSetService colorSetService, IUnityThreadHelperService threadHelper, IControl3DService control3DService, ICommandBusWithSync commandBusWithSync) : base(genericSurface, scalingService, displayService, projectService, unitSystemService, visibility, colorSetService, threadHelper, control3DService, commandBusWithSync)
        {
        }
    }
}
