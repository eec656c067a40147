using System;
using System.ComponentModel;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Core.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// The view model of one project item: where it is shown and whether it is visible. It starts
    /// at its defaults.
    /// </summary>
    [Serializable]
    public abstract class ItemViewModel<T> : IItemViewModel, IGameObjectViewModel, IDefaultable, INotifyPropertyChanged where T : Item
    {
        #region Protected members

        protected readonly IScalingService m_scalingService;
        protected readonly IDisplayService m_displayService;
        protected readonly IProjectService m_projectService;
        protected readonly IUnitSystemService m_unitSystemService;
        protected readonly DefaultVisibilitySettings m_visibility;
        protected readonly IColorSetService m_colorSetService;
        protected readonly IUnityThreadHelperService m_threadHelper;
        protected readonly ICommandBusWithSync m_commandBusWithSync;

        #endregion

        private bool m_activeSelf;

        protected ItemViewModel(T item, IScalingService scalingService, IDisplayService displayService, IProjectService projectService, IUnitSystemService unitSystemService, DefaultVisibilitySettings visibility, IColorSetService colorSetService, IUnityThreadHelperService threadHelper, ICommandBusWithSync commandBusWithSync)
        {
            Item = item;
            m_scalingService = scalingService;
            m_displayService = displayService;
            m_projectService = projectService;
            m_unitSystemService = unitSystemService;
            m_visibility = visibility;
            m_colorSetService = colorSetService;
            m_threadHelper = threadHelper;
            m_commandBusWithSync = commandBusWithSync;

            ResetToDefaults();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Item { get; }

        Item IItemViewModel.Item => Item;

        public string Name => Item.Name;

        /// <summary>
        /// The item's location in the local space of the shown model.
        /// </summary>
        public Vector3 Location => m_scalingService.GetLocation(Item.Location);

        public bool ActiveSelf
        {
            get => m_activeSelf;
            set
            {
                m_activeSelf = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActiveSelf)));
            }
        }

        /// <summary>
        /// The visibility the item starts with; items are visible unless a kind says otherwise.
        /// </summary>
        protected virtual Visibility DefaultVisibility => Visibility.Visible;

        public void OnItemChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Item)));
        }

        public virtual void ResetToDefaults()
        {
            ActiveSelf = DefaultVisibility == Visibility.Visible;
        }
    }
}
