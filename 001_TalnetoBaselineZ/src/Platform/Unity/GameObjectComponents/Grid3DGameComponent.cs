using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Geology.Core.Objects;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.GameObjectComponents
{
    /// <summary>
    /// The game object of a 3D grid: it knows which child object draws which of the grid's meshes.
    /// </summary>
    public class Grid3DGameComponent : MonoBehaviour
    {
        private readonly Dictionary<GridMeshType, GameObject> m_meshes = new Dictionary<GridMeshType, GameObject>();

        public IReadOnlyDictionary<GridMeshType, GameObject> Meshes => m_meshes;

        public void AddMesh(GridMeshType gridType, GameObject mesh)
        {
            m_meshes[gridType] = mesh;
        }

        /// <summary>
        /// The mesh type drawn by the object, when it is one of the grid's meshes.
        /// </summary>
        public bool TryGetGridType(GameObject mesh, out GridMeshType gridType)
        {
            gridType = m_meshes.FirstOrDefault(pair => pair.Value == mesh).Key;
            return m_meshes.ContainsValue(mesh);
        }
    }
}
