using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Core.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Unity.ViewModelAdmin;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// The view model of one project item: where it is shown and whether it is visible. It starts
    /// at its defaults. Setting a property tells the listeners of PropertyChanged.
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

        [Inject] private IAdminViewModelContainer m_adminViewModelContainer;
        private bool m_activeSelf;
        private bool m_transparent;

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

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
            set => SetProperty(ref m_activeSelf, value);
        }

        public bool Transparent
        {
            get => m_transparent;
            set => SetProperty(ref m_transparent, value);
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

        /// <summary>
        /// The admin view model of this view model's kind.
        /// </summary>
        public IAdminViewModel GetAdminViewModel()
        {
            return m_adminViewModelContainer.AdminViewModels.First(admin => admin.Check(this));
        }

        /// <summary>
        /// The view models of the open project's items that match, such as this item's children.
        /// </summary>
        protected List<TViewModel> GetViewModels<TViewModel>(Func<Item, bool> match)
        {
            return m_projectService.Project.Items.Where(match).Select(item => m_projectService.ProjectViewModel.GetViewModel(item.ItemId)).OfType<TViewModel>().ToList();
        }

        /// <summary>
        /// Sets the field and, when its value changes, tells the listeners.
        /// </summary>
        protected void SetProperty<TValue>(ref TValue field, TValue value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<TValue>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
