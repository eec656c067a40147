using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// The placement of the shared 3D space.
    /// </summary>
    public class PlacementSettings : ScriptableObject, IPlacementSettings
    {
        [SerializeField] private PlacementConfiguration m_configuration = new PlacementConfiguration();

        public PlacementConfiguration GetPlacementConfiguration()
        {
            return m_configuration;
        }
    }
}
