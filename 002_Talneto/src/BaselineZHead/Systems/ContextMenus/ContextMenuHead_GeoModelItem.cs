/*
 * Context menu for a selected geology model item. When a target is set, it takes the item's view
 * model from the selectable. The title shown in the menu combines a type label taken from the
 * admin view models with the item's name.
 */
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.ViewModelAdmin;
using Zenject;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    public class ContextMenuHead_GeoModelItem : ContextMenuHead
    {
        public IGameObjectViewModel ViewModel { get; private set; }
        
        private IAdminViewModelContainer m_adminViewModelContainer;
        
        [Inject]
        private void Construct(IAdminViewModelContainer adminViewModelContainer)
        {
            m_adminViewModelContainer = adminViewModelContainer;
        }

        /// <summary>
        /// For item view models, the first admin view model whose Check accepts the item supplies
        /// the label, and First throws if none does. The label loses its last character, so a name
        /// such as "Wells" becomes "Well". Other view models get an empty label, giving " - Name".
        /// </summary>
        protected override void SetSelectionName()
        {
            var viewModelType = string.Empty;
            if (ViewModel is IItemViewModel itemViewModel)
            {
                viewModelType = m_adminViewModelContainer.AdminViewModels.First(x => x.Check(itemViewModel)).Name;
                viewModelType = viewModelType.Remove(viewModelType.Length - 1);
            }

            m_selectionNameText.text = $"{viewModelType} - {ViewModel.Name}";
        }

        protected override void SetTarget(Selectable selectable)
        {
            base.SetTarget(selectable);

            // If no view model is found, ViewModel keeps the value from any earlier target.
            if (selectable.TryGetViewModel(out var viewModel))
            {
                ViewModel = viewModel;
            }
        }
    }
}
