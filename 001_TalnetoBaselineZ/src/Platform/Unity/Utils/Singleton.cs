using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Utils
{
    /// <summary>
    /// A component with one instance: Instance finds the one in the scene, or creates it on a new
    /// object that survives scene loads.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindFirstObjectByType<T>();
                }

                if (s_instance == null)
                {
                    var singletonObject = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(singletonObject);
                    s_instance = singletonObject.AddComponent<T>();
                }

                return s_instance;
            }
        }

        /// <summary>
        /// The first instance to wake is kept; a later one removes itself.
        /// </summary>
        protected virtual void Awake()
        {
            if (s_instance == null)
            {
                s_instance = this as T;
            }
            else if (s_instance != this)
            {
                Destroy(this);
            }
        }
    }
}
