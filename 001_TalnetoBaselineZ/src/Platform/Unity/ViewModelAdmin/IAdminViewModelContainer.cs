using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Unity.Controllers;

namespace Talneto.BaselineZ.Platform.Unity.ViewModelAdmin
{
    /// <summary>
    /// Holds an admin view model for each kind of view model of the open project.
    /// </summary>
    public interface IAdminViewModelContainer
    {
        IEnumerable<IAdminViewModel> AdminViewModels { get; }
    }
}
