using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// Names the game object made for a view model.
    /// </summary>
    public class GameObjectSyncEventArgs : EventArgs
    {
        public GameObjectSyncEventArgs(IItemViewModel viewModel, GameObject gameObject)
        {
            ViewModel = viewModel;
            GameObject = gameObject;
        }

        public IItemViewModel ViewModel { get; }

        public GameObject GameObject { get; }
    }
}
