// Engine stand-in: UnityEngine.Events.UnityEventBase / UnityEvent (runtime listeners, and the inspector's persistent calls).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // What the inspector wires: a method by name on a target, with an optional argument given as text.
        // Kept by Instantiate (the target remapped inside the copy), unlike runtime listeners.
        [Serializable]
        public class PersistentCall
        {
            public Object target;
            public string methodName;
            public string argument;
        }

        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // The host's stand-in for the inspector's OnClick list.
        public void AddPersistentListener(Object target, string methodName, string argument = null)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target == null)
                {
                    continue;
                }
                int count = call.argument == null ? 0 : 1;
                MethodInfo method = null;
                foreach (MethodInfo m in call.target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (m.Name == call.methodName && m.GetParameters().Length == count)
                    {
                        method = m;
                        break;
                    }
                }
                if (method == null)
                {
                    Debug.LogError("No method " + call.methodName + " with " + count + " argument(s) on " + call.target.GetType().Name);
                    continue;
                }
                object[] args = count == 0 ? new object[0]
                    : new object[] { Convert.ChangeType(call.argument, method.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
                method.Invoke(call.target, args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        // Persistent calls first, then runtime listeners; listeners added or removed while invoking take
        // effect on the next Invoke, as in Unity.
        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in m_Calls.ToArray())
            {
                call();
            }
        }
    }
}
