using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Unity.Controllers;

namespace Talneto.BaselineZ.Platform.Unity.ViewModelAdmin
{
    /// <summary>
    /// The admin view models of the open project, one for each kind of view model it has.
    /// </summary>
    public interface IAdminViewModelContainer
    {
        IEnumerable<IAdminViewModel> AdminViewModels { get; }
    }
}
