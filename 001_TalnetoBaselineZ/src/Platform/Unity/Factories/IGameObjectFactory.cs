using System;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Factories
{
    /// <summary>
    /// Makes the game objects of one kind of view model.
    /// </summary>
    public interface IGameObjectFactory
    {
        Type ViewModelType { get; }

        GameObject Create(IItemViewModel viewModel, Transform parent);
    }
}
