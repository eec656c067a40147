// Stand-in for Unity's message dispatch (Unity engine): calls Awake, Start, Update and the other
// messages by name through reflection, logging an exception instead of passing it on.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Messages
    {
        private static readonly ConcurrentDictionary<(Type, string, bool), MethodInfo> s_methods = new ConcurrentDictionary<(Type, string, bool), MethodInfo>();

        public static MethodInfo Find(Type type, string name, bool withArgument)
        {
            return s_methods.GetOrAdd((type, name, withArgument), key =>
            {
                for (var t = key.Item1; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == key.Item2 && m.GetParameters().Length == (key.Item3 ? 1 : 0) && !m.IsGenericMethodDefinition) return m;
                    }
                }
                return null;
            });
        }

        /// <summary>Calls the message if the object declares it; a returned IEnumerator runs as a coroutine.</summary>
        public static void Invoke(Object target, string name, object argument = null)
        {
            var method = argument != null ? Find(target.GetType(), name, true) ?? Find(target.GetType(), name, false) : Find(target.GetType(), name, false);
            if (method == null) return;
            try
            {
                var result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
        }
    }
}
