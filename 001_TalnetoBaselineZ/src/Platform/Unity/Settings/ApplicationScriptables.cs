using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// The settings assets an installer binds, each as its own type and interfaces.
    /// </summary>
    public class ApplicationScriptables : ScriptableObject
    {
        public ScriptableObject[] scriptableObjects = new ScriptableObject[0];
    }
}
