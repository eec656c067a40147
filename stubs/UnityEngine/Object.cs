// Stand-in for UnityEngine.Object (Unity engine): identity, names, Destroy at the end of the frame,
// Instantiate as a clone of the serialized state, and Unity's null semantics for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, NotEditable = 8, DontSave = 52, HideAndDontSave = 61 }

    public enum FindObjectsSortMode { None, InstanceID }

    public enum FindObjectsInactive { Exclude, Include }

    public class Object
    {
        private static int s_nextId;
        private readonly int m_instanceId = Interlocked.Increment(ref s_nextId);
        private string m_name = string.Empty;

        internal bool m_isDestroyed;

        public virtual string name
        {
            get => m_name;
            set => m_name = value;
        }

        public HideFlags hideFlags { get; set; }

        public override string ToString() => $"{name} ({GetType().FullName})";

        public override int GetHashCode() => m_instanceId;

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && m_isDestroyed;
        }

        private static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_isDestroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x), yAlive = IsAlive(y);
            if (!xAlive || !yAlive) return !xAlive && !yAlive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => IsAlive(o);

        #region Destroy

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsAlive(obj)) return;
            Player.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored here, so any live object is destroyed, while Unity
        /// refuses to destroy an asset unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (!IsAlive(obj)) return;
            Player.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // For an object that is not a root, this stub moves its whole root hierarchy, while
            // Unity only warns that DontDestroyOnLoad works on root objects and leaves the object
            // where it is.
            var root = go.transform.root.gameObject;
            Player.Unroot(root);
            root.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene);
            Player.Root(root);
        }

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
            => (T)Instantiate((Object)original, parent, instantiateInWorldSpace);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);

        public static Object Instantiate(Object original) => Clone(original, null, true, null, null);

        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
            => Clone(original, parent, instantiateInWorldSpace, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Clone(original, null, true, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
            => Clone(original, parent, true, position, rotation);

        private static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so) return ObjectCloner.CloneScriptable(so);
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var clone = ObjectCloner.CloneHierarchy(sourceGo, parent, worldStays, position, rotation, out var map);
            return original is GameObject ? clone : (Object)map[original];
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T FindFirstObjectByType<T>(FindObjectsInactive inactive) where T : Object
            => FindObjectsOfType<T>(inactive == FindObjectsInactive.Include).FirstOrDefault();

        public static T FindAnyObjectByType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// The sort mode is ignored, so results always come in hierarchy order, even when Unity
        /// would sort them by instance ID.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindObjectsOfType<T>();

        public static T[] FindObjectsByType<T>(FindObjectsInactive inactive, FindObjectsSortMode sortMode) where T : Object
            => FindObjectsOfType<T>(inactive == FindObjectsInactive.Include);

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
            => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type, false).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            var result = new List<Object>();
            foreach (var go in Player.AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (var c in go.Components)
                {
                    if (!type.IsInstanceOfType(c)) continue;
                    if (!includeInactive && c is Behaviour b && !b.enabled) continue;
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        #endregion
    }
}
