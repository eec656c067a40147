using Talneto.BaselineZ.Geology.Unity.Pointer.Seismic;
using Talneto.BaselineZ.Geology.Unity.Viewer.Connections;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a seismic cube, with its inline, crossline and time slices at their
    /// first index; each slice takes picks and can be moved while planning.
    /// </summary>
    public class SeismicGameObjectFactory : GameObjectFactory<SeismicViewModel>
    {
        private static readonly string[] s_slices = { "Inline", "Crossline", "Time" };

        protected override void Connect(GameObject gameObject, SeismicViewModel viewModel)
        {
            base.Connect(gameObject, viewModel);
            foreach (var id in s_slices)
            {
                var slice = new GameObject(id);
                slice.transform.SetParent(gameObject.transform, false);
                var connection = slice.AddComponent<SeismicSliceViewModelConnection>();
                connection.SliceId = id;
                slice.AddComponent<SeismicMoveOnWellPlanning>();
            }
        }
    }
}
