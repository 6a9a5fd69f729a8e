// Stand-in for Unity's script messaging: finds Awake/Start/Update/... by name (any access, base classes too) and calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, Type, Type), MethodInfo> s_cache = new Dictionary<(Type, string, Type, Type), MethodInfo>();

        // The most derived method with this name taking no argument (argType null) or one argument of argType.
        internal static MethodInfo Find(Type type, string name, Type argType)
        {
            return FindWith(type, name, argType == null ? Type.EmptyTypes : new[] { argType });
        }

        // The same, taking the arguments of these types.
        private static MethodInfo FindWith(Type type, string name, Type[] args)
        {
            var key = (type, name, args.Length > 0 ? args[0] : null, args.Length > 1 ? args[1] : null);
            MethodInfo found;
            if (s_cache.TryGetValue(key, out found))
                return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethod(name, Flags, null, args, null);
                if (found != null && found.IsGenericMethodDefinition)
                    found = null;
                if (found != null)
                    break;
            }
            s_cache[key] = found;
            return found;
        }

        internal static object Send(Object target, string name)
        {
            var method = Find(target.GetType(), name, null);
            return method == null ? null : Call(target, method, null);
        }

        internal static object Send(Object target, string name, Type argType, object arg)
        {
            var method = Find(target.GetType(), name, argType);
            return method == null ? null : Call(target, method, new[] { arg });
        }

        internal static object Send(Object target, string name, Type argType1, Type argType2, object arg1, object arg2)
        {
            var method = FindWith(target.GetType(), name, new[] { argType1, argType2 });
            return method == null ? null : Call(target, method, new[] { arg1, arg2 });
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        // For StartCoroutine(string): the named method returning IEnumerator, taking no argument.
        internal static IEnumerator CallForRoutine(MonoBehaviour target, string name)
        {
            MethodInfo method = null;
            for (var t = target.GetType(); method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name == name && typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && m.GetParameters().Length == 0)
                    {
                        method = m;
                        break;
                    }
                }
            }
            if (method == null)
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            return Call(target, method, null) as IEnumerator;
        }
    }
}
