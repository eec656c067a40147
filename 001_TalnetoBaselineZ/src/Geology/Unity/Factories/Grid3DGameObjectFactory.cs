using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Viewer.Connections;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.GameObjectComponents;
using Talneto.BaselineZ.Platform.Unity.Selection;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a 3D grid: a selectable child for the whole grid and for each of its
    /// I, J and K slices, which open the grid's context menu.
    /// </summary>
    public class Grid3DGameObjectFactory : GameObjectFactory<Grid3DViewModel>
    {
        protected override void Connect(GameObject gameObject, Grid3DViewModel viewModel)
        {
            gameObject.GetComponent<Selectable>().ContextMenuType = ContextMenuType.Grid3DModel;
            var grid = gameObject.AddComponent<Grid3DGameComponent>();
            foreach (var meshType in new[] { GridMeshType.Full, GridMeshType.I, GridMeshType.J, GridMeshType.K })
            {
                var mesh = new GameObject(meshType.ToString());
                mesh.SetActive(false);
                mesh.transform.SetParent(gameObject.transform, false);
                mesh.AddComponent<MeshFilter>();
                mesh.AddComponent<MeshRenderer>();
                mesh.AddComponent<Selectable>().ContextMenuType = ContextMenuType.Grid3DModel;
                grid.AddMesh(meshType, mesh);
            }

            gameObject.AddComponent<Grid3DViewModelConnection>().ViewModel = viewModel;
        }
    }
}
