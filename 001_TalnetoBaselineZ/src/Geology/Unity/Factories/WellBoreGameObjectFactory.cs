using Talneto.BaselineZ.Geology.Unity.Viewer.Connections;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a well bore, which plays the well's path animation.
    /// </summary>
    public class WellBoreGameObjectFactory : GameObjectFactory<WellBoreViewModel>
    {
        protected override void Connect(GameObject gameObject, WellBoreViewModel viewModel)
        {
            gameObject.AddComponent<WellBoreViewModelConnection>().ViewModel = viewModel;
        }
    }
}
