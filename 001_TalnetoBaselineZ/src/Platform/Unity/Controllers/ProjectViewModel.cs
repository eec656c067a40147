/*
 * Follows the project's ItemAdded and ItemRemoved events, keeping an item-id dictionary of view
 * models that GetViewModel and ItemViewModels read, and announces each stored or dropped view
 * model through ViewModelAdded or ViewModelRemoved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Factories;
using Talneto.BaselineZ.Platform.Unity.ViewModelAdmin;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// Keeps a view model for each item of the open project: adding an item to the project makes its
    /// view model, removing it drops the view model. Items of a kind without a view model are left
    /// out.
    /// </summary>
    public class ProjectViewModel : IProjectViewModel
    {
        private readonly IItemViewModelFactoryService m_viewModelFactory;
        private readonly Dictionary<string, IItemViewModel> m_viewModels = new Dictionary<string, IItemViewModel>();

        public ProjectViewModel(Talneto.BaselineZ.Platform.Core.Objects.Project project, IItemViewModelFactoryService viewModelFactory, IAdminViewModelContainer adminViewModelContainer)
        {
            Item = project;
            m_viewModelFactory = viewModelFactory;
            AdminViewModelContainer = adminViewModelContainer;
            Item.ItemAdded += OnItemAdded;
            Item.ItemRemoved += OnItemRemoved;
        }

        public event Action<IItemViewModel> ViewModelAdded;

        public event Action<IItemViewModel> ViewModelRemoved;

        public Talneto.BaselineZ.Platform.Core.Objects.Project Item { get; }

        public IEnumerable<IItemViewModel> ItemViewModels => m_viewModels.Values;

        public IAdminViewModelContainer AdminViewModelContainer { get; }

        public IItemViewModel GetViewModel(string itemId)
        {
            // A null id returns null rather than reaching the dictionary, whose TryGetValue throws
            // on a null key.
            return itemId != null && m_viewModels.TryGetValue(itemId, out var viewModel) ? viewModel : null;
        }

        private void OnItemAdded(Item item)
        {
            var viewModel = m_viewModelFactory.Create(item);
            // Null means no view model type is registered for the item's type or its base types;
            // nothing is stored.
            if (viewModel == null)
            {
                return;
            }

            // Re-adding an id overwrites its entry without raising ViewModelRemoved for the
            // replaced view model.
            m_viewModels[item.ItemId] = viewModel;
            ViewModelAdded?.Invoke(viewModel);
        }

        private void OnItemRemoved(Item item)
        {
            // Items that never got a view model raise nothing.
            if (m_viewModels.TryGetValue(item.ItemId, out var viewModel))
            {
                // Removed before the event, so listeners already find it gone from GetViewModel
                // and ItemViewModels.
                m_viewModels.Remove(item.ItemId);
                ViewModelRemoved?.Invoke(viewModel);
            }
        }
    }
}
