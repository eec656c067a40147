// Stand-in for UnityEngine.ScriptableObject (Unity engine): a settings asset; CreateInstance calls
// Awake and OnEnable as Unity does, so field initializers give its values.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            StandIn.Messages.Invoke(so, "Awake");
            StandIn.Messages.Invoke(so, "OnEnable");
            return so;
        }
    }
}
