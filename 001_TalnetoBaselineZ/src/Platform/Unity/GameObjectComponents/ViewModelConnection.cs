using Talneto.BaselineZ.Platform.Unity.Controllers;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.GameObjectComponents
{
    /// <summary>
    /// Connects a game object to the view model of the item it shows.
    /// </summary>
    public class ViewModelConnection : MonoBehaviour, IViewModelConnection
    {
        public object ViewModel { get; set; }
    }
}
