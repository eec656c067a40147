using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Geology.Unity.Viewer.WellCoreLabels;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a set of cores, which tells the label collision service when the
    /// set is shown or hidden.
    /// </summary>
    public class CoreSetGameObjectFactory : GameObjectFactory<CoreSetViewModel>
    {
        protected override void Connect(GameObject gameObject, CoreSetViewModel viewModel)
        {
            base.Connect(gameObject, viewModel);
            gameObject.AddComponent<CoreSetHelper>().Init(viewModel);
        }
    }
}
