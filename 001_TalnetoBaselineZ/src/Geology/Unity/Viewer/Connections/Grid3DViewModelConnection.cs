using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Unity.GameObjectComponents;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.Connections
{
    /// <summary>
    /// Connects a 3D grid's game object to its view model. After a change of the view model the
    /// meshes are rebuilt in the next frame: each shown one holds the eight corners of each of its
    /// cells that the filter lets through, and is coloured by the selected property.
    /// </summary>
    public class Grid3DViewModelConnection : ViewModelConnection
    {
        private bool m_slicesChanged = true;

        /// <summary>
        /// Raised once the meshes are rebuilt.
        /// </summary>
        public event Action AllSlicesUpdated;

        public new Grid3DViewModel ViewModel { get => (Grid3DViewModel)base.ViewModel; set => base.ViewModel = value; }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            m_slicesChanged = true;
        }

        private void Update()
        {
            if (!m_slicesChanged)
            {
                return;
            }

            m_slicesChanged = false;
            var grid = ViewModel.Item;
            foreach (var mesh in GetComponent<Grid3DGameComponent>().Meshes)
            {
                mesh.Value.SetActive((bool)typeof(Grid3DViewModel).GetProperty("Show" + mesh.Key).GetValue(ViewModel));
                var cells = Enumerable.Range(0, grid.NI * grid.NJ * grid.NK).Where(cell => IsInMesh(mesh.Key, cell % grid.NI, cell / grid.NI % grid.NJ, cell / (grid.NI * grid.NJ)) && IsDrawn(cell));
                mesh.Value.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = mesh.Key.ToString(), vertices = cells.SelectMany(Corners).ToArray() };
                mesh.Value.GetComponent<Renderer>().material.name = ViewModel.SelectedPropertyName;
            }

            AllSlicesUpdated?.Invoke();
        }

        private bool IsInMesh(GridMeshType meshType, int i, int j, int k)
        {
            return meshType == GridMeshType.Full || (meshType == GridMeshType.I && i == ViewModel.SliceI)
                   || (meshType == GridMeshType.J && j == ViewModel.SliceJ) || (meshType == GridMeshType.K && k == ViewModel.SliceK);
        }

        /// <summary>
        /// Whether the cell's value of each filtered property is one of the picked class values.
        /// </summary>
        private bool IsDrawn(int cell)
        {
            var filter = ViewModel.GridFilter;
            var properties = ViewModel.Properties;
            return !filter.IsGridFilterActive || filter.GridFilters.All(pair =>
                properties.FirstOrDefault(property => property.Name == pair.Key) is PropertyViewModel property && pair.Value.Contains((int)property.Item.Values[cell]));
        }

        /// <summary>
        /// The corners of the cell, one unit a cell, K going down.
        /// </summary>
        private IEnumerable<Vector3> Corners(int cell)
        {
            var grid = ViewModel.Item;
            var origin = new Vector3(cell % grid.NI, -(cell / (grid.NI * grid.NJ)), cell / grid.NI % grid.NJ);
            return Enumerable.Range(0, 8).Select(corner => origin + new Vector3(corner & 1, -((corner >> 2) & 1), (corner >> 1) & 1));
        }
    }
}
