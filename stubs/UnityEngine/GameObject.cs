// Stand-in for UnityEngine.GameObject (Unity engine): a named node holding components, with the
// active state, tags, layers and component look-ups that Unity gives.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool m_activeSelf = true;
        internal Scene m_scene;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_scene = Player.SceneForNewObjects;
            var t = components.Any(c => typeof(RectTransform).IsAssignableFrom(c)) ? new RectTransform() : new Transform();
            t.AttachTo(this);
            Components.Add(t);
            Player.Register(this);
            foreach (var c in components.Where(c => !typeof(Transform).IsAssignableFrom(c)))
            {
                AddComponent(c);
            }
        }

        public Transform transform => (Transform)Components[0];

        public GameObject gameObject => this;

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public Scene scene => transform.parent == null ? m_scene : transform.root.gameObject.m_scene;

        internal void MoveToScene(Scene target) => m_scene = target;

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy => !m_isDestroyed && m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive) Player.OnHierarchyActiveChanged(this, isActive);
        }

        public bool CompareTag(string value) => tag == value;

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (var required in componentType.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>())
            {
                foreach (var r in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
                {
                    if (r != null && typeof(Component).IsAssignableFrom(r) && GetComponent(r) == null) AddComponent(r);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.AttachTo(this);
            Components.Add(component);
            Player.OnComponentAdded(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => Components.FirstOrDefault(c => !c.m_isDestroyed && type.IsInstanceOfType(c));

        public Component GetComponent(string type) => Components.FirstOrDefault(c => !c.m_isDestroyed && c.GetType().Name == type);

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => Components.Where(c => !c.m_isDestroyed).OfType<T>().ToArray();

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public Component[] GetComponents(Type type) => Components.Where(c => !c.m_isDestroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
            => GetComponentsInChildren(type, includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => GetComponentsInChildren(typeof(T), includeInactive).Cast<object>().Cast<T>().ToArray();

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            Collect(this, type, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> result)
        {
            if (go.m_isDestroyed || (!includeInactive && !go.activeInHierarchy)) return;
            result.AddRange(go.GetComponents(type));
            foreach (var child in go.transform.Children.ToList())
            {
                Collect(child.gameObject, type, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (var t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.GetComponents<T>());
            }
            return result.ToArray();
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in Components.OfType<MonoBehaviour>().ToList())
            {
                Messages.Invoke(c, methodName, value);
            }
        }

        #endregion

        #region Find

        /// <summary>
        /// Finds an active object by name, or by a slash-separated path ("/" at the start anchors at a
        /// scene root).
        /// </summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var parts = name.Trim('/').Split('/');
            bool anchored = name.StartsWith("/");
            foreach (var go in Player.AllGameObjects())
            {
                if (go.activeInHierarchy && MatchesPath(go.transform, parts, anchored)) return go;
            }
            return null;
        }

        internal static bool MatchesPath(Transform t, string[] parts, bool anchored)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i]) return false;
                t = t.parent;
            }
            return !anchored || t == null;
        }

        #endregion
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
