using Talneto.BaselineZ.Platform.Unity.Controllers;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Resets a view model to its defaults for every participant.
    /// </summary>
    public interface IResetService
    {
        void ResetViewModel(IItemViewModel itemViewModel);
    }
}
