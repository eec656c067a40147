using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// A view model that shows one item of the project.
    /// </summary>
    public interface IItemViewModel : IGameObjectViewModel
    {
        Item Item { get; }
    }
}
