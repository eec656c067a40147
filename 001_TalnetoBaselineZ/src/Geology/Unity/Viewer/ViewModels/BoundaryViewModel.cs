/*
 * View model for a Boundary drawn as a surface, with every constructor argument going straight to
 * SurfaceViewModel. Its only own rule is that the default visibility comes from the Boundary entry
 * of the visibility settings. Unlike AntiCollisionPlaneViewModel, it keeps the base
 * ResetToDefaults, so no selected property is forced on reset.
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
    public class BoundaryViewModel : SurfaceViewModel, IContextMenuTarget, IProbeTarget
    {
        public BoundaryViewModel(Boundary boundary, IScalingService scalingService, IDisplayService displayService, IProjectService projectService, IUnitSystemService unitSystemService, DefaultVisibilitySettings visiblity, IColorSetService colorSetService, IUnityThreadHelperService threadHelper, IControl3DService control3DService, ICommandBusWithSync commandBusWithSync) : base(boundary, scalingService, displayService, projectService, unitSystemService, visiblity, colorSetService, threadHelper, control3DService, commandBusWithSync)
        {
        }

        /// <summary>
        /// Overrides the base choice, so a Boundary uses its own visibility entry.
        /// </summary>
        protected override Visibility DefaultVisibility => m_visibility.Boundary;
    }
}
