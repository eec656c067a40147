using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Unity.GameObjectComponents;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.Connections
{
    /// <summary>
    /// Connects a well bore's game object to its view model; while the animation plays, it moves
    /// down the well path at the animation speed and stops at the last station.
    /// </summary>
    public class WellBoreViewModelConnection : ViewModelConnection
    {
        public new WellBoreViewModel ViewModel { get => (WellBoreViewModel)base.ViewModel; set => base.ViewModel = value; }

        private void Update()
        {
            var viewModel = ViewModel;
            if (!viewModel.ShowAnimation)
            {
                return;
            }

            var end = viewModel.WellBore.Stations[^1].MD;
            viewModel.AnimationMD = Mathf.Min(viewModel.AnimationMD + viewModel.AnimationSpeed * Time.deltaTime, end);
            viewModel.ShowAnimation = viewModel.AnimationMD < end;
        }
    }
}
