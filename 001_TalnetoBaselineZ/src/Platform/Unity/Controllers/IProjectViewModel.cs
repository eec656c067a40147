using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Unity.ViewModelAdmin;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// The view model of the open project, which keeps a view model for each of its items.
    /// </summary>
    public interface IProjectViewModel
    {
        Talneto.BaselineZ.Platform.Core.Objects.Project Item { get; }

        IEnumerable<IItemViewModel> ItemViewModels { get; }

        IAdminViewModelContainer AdminViewModelContainer { get; }

        IItemViewModel GetViewModel(string itemId);
    }
}
