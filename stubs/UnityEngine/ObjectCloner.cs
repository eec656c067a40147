// Stand-in for Unity's Instantiate (Unity engine): copies a GameObject hierarchy with the serialized
// fields of its components (public or [SerializeField]), pointing references inside the hierarchy at
// the copies, as Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    internal static class ObjectCloner
    {
        internal static GameObject CloneHierarchy(GameObject source, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            bool wasActive = source.activeSelf;
            // The copy is built inactive so that no Awake runs before its fields are set.
            var clone = CreateShell(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                if (pair.Key is Transform t) CopyTransform(t, (Transform)pair.Value);
            }
            if (parent != null) clone.transform.SetParent(parent, false);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            if (!position.HasValue && parent != null && worldStays)
            {
                clone.transform.position = source.transform.position;
                clone.transform.rotation = source.transform.rotation;
            }
            if (wasActive) clone.SetActive(true);
            return clone;
        }

        private static GameObject CreateShell(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.SetActive(false);
            go.tag = source.tag;
            go.layer = source.layer;
            if (source.transform is RectTransform && !(go.transform is RectTransform))
            {
                go.Components[0] = new RectTransform();
                go.Components[0].AttachTo(go);
            }
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.Components.Skip(1).Where(c => !c.m_isDestroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachTo(go);
                go.Components.Add(copy);
                map[c] = copy;
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
            }
            foreach (var child in source.transform.Children.ToList())
            {
                var childCopy = CreateShell(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
                if (child.gameObject.activeSelf) childCopy.SetActive(true);
            }
            return go;
        }

        private static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rf && to is RectTransform rt)
            {
                rt.anchorMin = rf.anchorMin;
                rt.anchorMax = rf.anchorMax;
                rt.pivot = rf.pivot;
                rt.sizeDelta = rf.sizeDelta;
            }
        }

        internal static ScriptableObject CloneScriptable(ScriptableObject source)
        {
            var copy = (ScriptableObject)Activator.CreateInstance(source.GetType(), true);
            CopyFields(source, copy, new Dictionary<Object, Object>());
            copy.name = source.name + "(Clone)";
            Messages.Invoke(copy, "Awake");
            Messages.Invoke(copy, "OnEnable");
            return copy;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true)
                   || f.DeclaringType.Assembly == typeof(Object).Assembly;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                // A UnityEvent field gets a fresh empty event, so persistent listeners set on the
                // original are lost, while Unity's serializer copies them into the clone.
                case UnityEventBase e: return Activator.CreateInstance(e.GetType());
                case Delegate _: return null;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType) return value;
            if (depth > 8) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(type);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsStatic && !f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                }
                return copy;
            }
            // Any other class instance, such as a dictionary or a class without [Serializable], is
            // shared by reference with the original here, whereas Unity does not carry such fields
            // over and the clone keeps its own initial value.
            return value;
        }
    }
}
