// Engine stand-in: message dispatch by name (Awake, Update, SendMessage, Invoke...), public or not, most derived first.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<ValueTuple<Type, string, bool>, MethodInfo> cache = new Dictionary<ValueTuple<Type, string, bool>, MethodInfo>();

        // A method of that name with one parameter when an argument is given (else none), or failing that with the other count.
        internal static MethodInfo Find(Type type, string name, bool hasArg)
        {
            ValueTuple<Type, string, bool> key = ValueTuple.Create(type, name, hasArg);
            MethodInfo found;
            lock (cache)
            {
                if (cache.TryGetValue(key, out found))
                {
                    return found;
                }
            }
            MethodInfo fallback = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if (n == (hasArg ? 1 : 0))
                    {
                        found = m;
                        break;
                    }
                    if (n <= 1 && fallback == null)
                    {
                        fallback = m;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            found = found ?? fallback;
            lock (cache)
            {
                cache[key] = found;
            }
            return found;
        }

        // Calls the message on one behaviour (an IEnumerator result runs as a coroutine); false when it has no such method.
        // Exceptions are logged, as the engine does.
        internal static bool Send(MonoBehaviour target, string name, object arg, bool hasArg)
        {
            MethodInfo m = Find(target.GetType(), name, hasArg);
            if (m == null)
            {
                return false;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = new object[0];
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg == null && pt.IsValueType)
                {
                    arg = Activator.CreateInstance(pt);
                }
                args = new object[] { arg };
            }
            try
            {
                System.Collections.IEnumerator routine = m.Invoke(target, args) as System.Collections.IEnumerator;
                if (routine != null)
                {
                    Coroutine.Start(target, routine, null);
                }
            }
            catch (TargetInvocationException e)
            {
                Runtime.Report(e.InnerException ?? e, target.GetType().Name + "." + name);
            }
            catch (ArgumentException e)
            {
                Runtime.Report(e, target.GetType().Name + "." + name);
            }
            return true;
        }
    }
}
