using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Configurations
{
    /// <summary>
    /// How geology items are loaded.
    /// </summary>
    public class GeologyLoadConfiguration : ScriptableObject
    {
    }
}
