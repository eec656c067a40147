/*
 * Ties micro-seismic events to the generic item view model; the class declares nothing beyond a
 * constructor, so all of its behaviour is that of ItemViewModel<MicroSeismic>.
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
    /// View model for micro-seismic events.
    /// </summary>
    [Serializable]
    public class MicroSeismicViewModel : ItemViewModel<MicroSeismic>
    {
        /// <summary>
        /// Passes the micro-seismic item, each service and the visibility settings unchanged to the
        /// base constructor; no field of this class is set.
        /// </summary>
        public MicroSeismicViewModel(MicroSeismic microSeismic, IScalingService scalingService, IDisplayService displayService, IProjectService projectService, IUnitSystemService unitSystemService, DefaultVisibilitySettings visibility, IColorSetService colorSetService, IUnityThreadHelperService threadHelper, ICommandBusWithSync commandBusWithSync) : base(microSeismic, scalingService, displayService, projectService, unitSystemService, visibility, colorSetService, threadHelper, commandBusWithSync)
        {
        }
    }
}
