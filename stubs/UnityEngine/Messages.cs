// Stand-in for the Unity engine: finds and calls script messages (Awake, Update, SendMessage
// targets ...) by name through reflection, private or public, as the engine does.
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly ConcurrentDictionary<(Type, string), MethodInfo[]> s_cache = new ConcurrentDictionary<(Type, string), MethodInfo[]>();
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static MethodInfo[] Find(Type type, string name)
        {
            return s_cache.GetOrAdd((type, name), key =>
            {
                for (var t = key.Item1; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    var found = Array.FindAll(t.GetMethods(Flags | BindingFlags.DeclaredOnly), m => m.Name == key.Item2 && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
                    if (found.Length > 0) return found;
                }
                return new MethodInfo[0];
            });
        }

        /// <summary>Calls the named method; returns what it returned, or null when there is none.</summary>
        internal static object Invoke(object target, string name, object value = null)
        {
            Call(target, name, value, false, out object result);
            return result;
        }

        /// <summary>Calls the named method; when it returns an IEnumerator and <paramref name="startsCoroutine"/>
        /// is set (Start, SendMessage), that runs as a coroutine of the target.</summary>
        internal static bool Call(object target, string name, object value, bool startsCoroutine)
        {
            return Call(target, name, value, startsCoroutine, out _);
        }

        private static bool Call(object target, string name, object value, bool startsCoroutine, out object result)
        {
            result = null;
            var methods = Find(target.GetType(), name);
            MethodInfo method = Array.Find(methods, m => m.GetParameters().Length == 1 && value != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                ?? Array.Find(methods, m => m.GetParameters().Length == 0)
                ?? Array.Find(methods, m => value == null && !m.GetParameters()[0].ParameterType.IsValueType);
            if (method == null) return false;
            try
            {
                result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            if (result is System.Collections.IEnumerator routine && startsCoroutine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                mb.StartCoroutine(routine);
            return true;
        }
    }
}
