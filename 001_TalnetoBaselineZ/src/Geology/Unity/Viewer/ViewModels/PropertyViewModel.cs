/*
 * Ties a property to the generic item view model; IPropertyItemViewModel lists these as the
 * properties an item can be coloured by.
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
    /// View model for a property.
    /// </summary>
    [Serializable]
    public class PropertyViewModel : ItemViewModel<Property>
    {
        /// <summary>
        /// Forwards every argument unchanged and in order to the base constructor; nothing is
        /// stored here.
        /// </summary>
        public PropertyViewModel(Property property, IScalingService scalingService, IDisplayService displayService, IProjectService projectService, IUnitSystemService unitSystemService, DefaultVisibilitySettings visibility, IColorSetService colorSetService, IUnityThreadHelperService threadHelper, ICommandBusWithSync commandBusWithSync) : base(property, scalingService, displayService, projectService, unitSystemService, visibility, colorSetService, threadHelper, commandBusWithSync)
        {
        }

        /// <summary>
        /// Reads Item on each call and returns it as IProperty, which Property must implement for
        /// this to compile, so callers see only that interface's members.
        /// </summary>
        public IProperty Property => Item;
    }
}
