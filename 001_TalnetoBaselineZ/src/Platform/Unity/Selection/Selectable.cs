using Talneto.BaselineZ.Platform.Unity.Controllers;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// An object the user can select; an item's game object shows its view model.
    /// </summary>
    public class Selectable : MonoBehaviour
    {
        public IGameObjectViewModel ConnectedViewModel => TryGetComponent(out IViewModelConnection connection) ? connection.ViewModel as IGameObjectViewModel : null;

        public bool IsViewModel => ConnectedViewModel != null;

        /// <summary>
        /// The selectable the object belongs to: its own or its nearest parent's.
        /// </summary>
        public static Selectable GetSelectable(GameObject gameObject)
        {
            return gameObject != null ? gameObject.GetComponentInParent<Selectable>() : null;
        }
    }
}
