/*
 * Holds the display state of one 3D grid: the property that colours it, its class filter, which
 * meshes show and the I, J and K slice indices. Each setter goes through SetProperty, and the
 * grid's connection rebuilds its meshes after each property change. The connection finds a mesh's
 * visibility by reflection on "Show" plus the mesh key, so renaming a Show property breaks that
 * mesh's lookup.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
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
    /// View model for a 3D grid: the property it is coloured by, its filter, which of its meshes
    /// show and where its I, J and K slices are.
    /// </summary>
    [Serializable]
    public class Grid3DViewModel : ItemViewModel<Grid3D>, IPropertyItemViewModel
    {
        /// <summary>
        /// Starts as "None", which the setter treats like empty, so the first real selection leaves
        /// PreviousProperty null.
        /// </summary>
        private string m_selectedPropertyName = "None";
        private bool m_showFull = true;
        private bool m_showI;
        private bool m_showJ;
        private bool m_showK;
        private bool m_showIFence;
        private bool m_showJFence;
        private bool m_showFaults;
        private int m_sliceI;
        private int m_sliceJ;
        private int m_sliceK;

        public Grid3DViewModel(Grid3D grid3D, IScalingService scalingService, IDisplayService displayService, IProjectService projectService, IUnitSystemService unitSystemService, DefaultVisibilitySettings visibility, IColorSetService colorSetService, IUnityThreadHelperService threadHelper, ICommandBusWithSync commandBusWithSync) : base(grid3D, scalingService, displayService, projectService, unitSystemService, visibility, colorSetService, threadHelper, commandBusWithSync)
        {
        }

        /// <summary>
        /// Rebuilt from the project's view models on every read; the connection's filter check
        /// takes the first property whose name matches a filter key.
        /// </summary>
        public IReadOnlyList<PropertyViewModel> Properties => GetViewModels<PropertyViewModel>(item => item.Parent == Item);

        /// <summary>
        /// Changing it keeps the property it replaces, unless that was none, as PreviousProperty.
        /// </summary>
        public string SelectedPropertyName
        {
            get => m_selectedPropertyName;
            set
            {
                // PreviousProperty is set before SetProperty overwrites the field. For example,
                // "Porosity" to "Perm" sets it to "Porosity", while "None" to "Perm" or "Perm" to
                // "Perm" leaves it unchanged.
                if (m_selectedPropertyName != value && !string.IsNullOrEmpty(m_selectedPropertyName) && m_selectedPropertyName != "None")
                {
                    PreviousProperty = m_selectedPropertyName;
                }

                SetProperty(ref m_selectedPropertyName, value);
            }
        }

        public string PreviousProperty { get; private set; }

        public GridFilter GridFilter { get; set; }

        /// <summary>
        /// The filter as text. Setting it applies the filter and saves its class values in the grid.
        /// </summary>
        public string GridFilterString
        {
            get => JsonConvert.SerializeObject(GridFilter);
            set
            {
                // The class values are stored on the grid so that ResetToDefaults can restore
                // them. GridFilter is a plain auto-property and raises nothing itself, so both
                // names are announced here.
                GridFilter = JsonConvert.DeserializeObject<GridFilter>(value);
                Item.SelectedGridFilters = GridFilter.GridFilters;
                OnPropertyChanged(nameof(GridFilter));
                OnPropertyChanged(nameof(GridFilterString));
            }
        }

        public bool ShowFull { get => m_showFull; set => SetProperty(ref m_showFull, value); }

        public bool ShowI { get => m_showI; set => SetProperty(ref m_showI, value); }

        public bool ShowJ { get => m_showJ; set => SetProperty(ref m_showJ, value); }

        public bool ShowK { get => m_showK; set => SetProperty(ref m_showK, value); }

        public bool ShowIFence { get => m_showIFence; set => SetProperty(ref m_showIFence, value); }

        public bool ShowJFence { get => m_showJFence; set => SetProperty(ref m_showJFence, value); }

        public bool ShowFaults { get => m_showFaults; set => SetProperty(ref m_showFaults, value); }

        public int SliceI { get => m_sliceI; set => SetProperty(ref m_sliceI, value); }

        public int SliceJ { get => m_sliceJ; set => SetProperty(ref m_sliceJ, value); }

        public int SliceK { get => m_sliceK; set => SetProperty(ref m_sliceK, value); }

        /// <summary>
        /// The filter starts inactive, with the class values saved in the grid.
        /// </summary>
        public override void ResetToDefaults()
        {
            base.ResetToDefaults();
            // Runs after the base reset, so the grid's saved class values survive the reset.
            GridFilter = new GridFilter { GridFilters = Item.SelectedGridFilters };
        }
    }
}
