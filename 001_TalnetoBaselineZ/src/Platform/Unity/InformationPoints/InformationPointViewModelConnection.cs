/*
 * Holds a marker's typed view model, gives it as an object to code that knows only
 * IViewModelConnection, and reaches the marker behaviour that RequireComponent keeps alongside.
 */
using Talneto.BaselineZ.Platform.Unity.Controllers;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.InformationPoints
{
    /// <summary>
    /// Connects an information point marker to its view model.
    /// </summary>
    [RequireComponent(typeof(InformationPointBehaviour))]
    public class InformationPointViewModelConnection : MonoBehaviour, IViewModelConnection
    {
        public InformationPointViewModel ViewModel { get; set; }

        object IViewModelConnection.ViewModel => ViewModel;

        /// <summary>
        /// Looked up on every read, not cached.
        /// </summary>
        public InformationPointBehaviour Behaviour => GetComponent<InformationPointBehaviour>();
    }
}
