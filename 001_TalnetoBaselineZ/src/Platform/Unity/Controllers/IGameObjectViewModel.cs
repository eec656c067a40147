using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// A view model placed in the 3D space, at a location local to the project.
    /// </summary>
    public interface IGameObjectViewModel
    {
        Vector3 Location { get; }

        /// <summary>
        /// Whether the view model's game object is shown.
        /// </summary>
        bool ActiveSelf { get; set; }
    }
}
