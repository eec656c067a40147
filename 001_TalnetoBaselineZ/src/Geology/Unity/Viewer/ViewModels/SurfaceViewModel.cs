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
    /// The view model of a surface, which is coloured by a selected property; a reset selects no
    /// property.
    /// </summary>
    [Serializable]
    public class SurfaceViewModel : ItemViewModel<Surface>
    {
        protected readonly IControl3DService m_control3DService;

        public SurfaceViewModel(Surface surface, IScalingService scalingService, IDisplayService displayService, IProjectService projectService, IUnitSystemService unitSystemService, DefaultVisibilitySettings visibility, IColorSetService colorSetService, IUnityThreadHelperService threadHelper, IControl3DService control3DService, ICommandBusWithSync commandBusWithSync) : base(surface, scalingService, displayService, projectService, unitSystemService, visibility, colorSetService, threadHelper, commandBusWithSync)
        {
            m_control3DService = control3DService;
        }

        /// <summary>
        /// The name of the property the surface is coloured by, or null.
        /// </summary>
        public string SelectedPropertyName { get; private set; }

        public void SetSelectedProperty(string propertyName)
        {
            SelectedPropertyName = propertyName;
        }

        public override void ResetToDefaults()
        {
            base.ResetToDefaults();
            SetSelectedProperty(null);
        }
    }
}
