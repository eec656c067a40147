/*
 * View model for an AntiCollisionPlane drawn as a surface. The constructor hands the plane and
 * every service to SurfaceViewModel unchanged, and the class also declares the context-menu and
 * probe target interfaces. Its own behaviour is limited to taking the default visibility from the
 * AntiCollisionPlane setting and selecting "Distance" on reset.
 */
using System;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Core.PropertyTemplates;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Core.ExecutableCommands.Data;
using Talneto.BaselineZ.Platform.Data.DynamicProperties;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZPlatform.Systems.ContextMenus;
using Talneto.BaselineZPlatform.Systems.Probe;
using Talneto.BaselineZPlatform.Systems.Trajectories;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels
{
    [Serializable]
    public class AntiCollisionPlaneViewModel : SurfaceViewModel, IContextMenuTarget, IProbeTarget
    {
        public AntiCollisionPlaneViewModel(AntiCollisionPlane antiCollisionPlane, IScalingService scalingService, IDisplayService displayService, IProjectService projectService, IUnitSystemService unitSystemService, DefaultVisibilitySettings visiblity, IColorSetService colorSetService, IUnityThreadHelperService threadHelper, IControl3DService control3DService, ICommandBusWithSync commandBusWithSync) : base(antiCollisionPlane, scalingService, displayService, projectService, unitSystemService, visiblity, colorSetService, threadHelper, control3DService, commandBusWithSync)
        {
        }
        protected override Visibility DefaultVisibility => m_visibility.AntiCollisionPlane;

        public override void ResetToDefaults()
        {
            // The base reset runs first, so the "Distance" selection is applied after the base
            // defaults and is not overwritten by them.
            base.ResetToDefaults();

            SetSelectedProperty("Distance");
        }
    }
}
