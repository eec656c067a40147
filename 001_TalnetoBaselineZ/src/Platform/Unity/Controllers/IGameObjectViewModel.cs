using System.ComponentModel;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// A view model placed in the 3D space, at a location local to the project; it tells when its
    /// properties change.
    /// </summary>
    public interface IGameObjectViewModel : INotifyPropertyChanged
    {
        Vector3 Location { get; }

        /// <summary>
        /// Whether the view model's game object is shown.
        /// </summary>
        bool ActiveSelf { get; }

        string Name { get; }

        /// <summary>
        /// Whether the game object is drawn see-through.
        /// </summary>
        bool Transparent { get; }
    }
}
