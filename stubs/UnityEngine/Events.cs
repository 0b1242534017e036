// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and persistent calls (set by layout files).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            public Object target;
            public MethodInfo method;
        }

        internal readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();

        internal void AddPersistent(Object target, MethodInfo method) => persistentCalls.Add(new PersistentCall { target = target, method = method });

        protected void InvokePersistent(object arg, bool hasArg)
        {
            foreach (var p in persistentCalls.ToArray())
            {
                if (p.target == null) continue;
                var args = p.method.GetParameters().Length == 1 ? new[] { hasArg ? arg : null } : null;
                try { p.method.Invoke(p.target, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>
        /// Each listener's exception is logged here and the later listeners still run; in Unity an
        /// exception thrown by a listener leaves UnityEvent.Invoke and stops the rest.
        /// </summary>
        protected static void Call(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (var l in listeners.ToArray()) Call(() => l());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (var l in listeners.ToArray()) Call(() => l(arg0));
        }
    }
}
