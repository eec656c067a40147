using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// A component that connects a game object to the view model it shows.
    /// </summary>
    public interface IViewModelConnection
    {
        object ViewModel { get; }

        GameObject gameObject { get; }
    }
}
