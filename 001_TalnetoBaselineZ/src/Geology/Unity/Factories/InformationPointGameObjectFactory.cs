using Talneto.BaselineZ.Platform.Unity.InformationPoints;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the marker of an information point, connected through its own connection component.
    /// </summary>
    public class InformationPointGameObjectFactory : GameObjectFactory<InformationPointViewModel>
    {
        protected override void Connect(GameObject gameObject, InformationPointViewModel viewModel)
        {
            gameObject.AddComponent<InformationPointViewModelConnection>().ViewModel = viewModel;
        }
    }
}
