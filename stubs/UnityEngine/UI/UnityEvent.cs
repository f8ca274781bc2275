// Stand-in for UnityEngine.Events (engine stand-in; no Unity here): UnityAction and UnityEvent, which call their listeners in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // Persistent listeners are what a scene wires in the inspector: an object and a method name, so that
    // Instantiate points them at the copy. RemoveAllListeners keeps them and GetPersistentEventCount counts them.
    // Runtime listeners (AddListener) are not copied by Instantiate.
    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        List<PersistentCall> persistentCalls = new List<PersistentCall>();
        readonly List<Delegate> runtimeCalls = new List<Delegate>();

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }

        public void RemoveAllListeners()
        {
            runtimeCalls.Clear();
        }

        internal void AddPersistentCall(Delegate call)
        {
            Object target = call.Target as Object;
            if (target == null)
            {
                throw new ArgumentException("A persistent listener must be a method of a UnityEngine.Object.");
            }
            persistentCalls.Add(new PersistentCall { target = target, methodName = call.Method.Name });
        }

        internal void AddCall(Delegate call)
        {
            runtimeCalls.Add(call);
        }

        internal void RemoveCall(Delegate call)
        {
            runtimeCalls.Remove(call);
        }

        internal List<Delegate> Calls(Type delegateType)
        {
            List<Delegate> calls = new List<Delegate>();
            foreach (PersistentCall p in persistentCalls)
            {
                if (p.target != null)
                {
                    calls.Add(Delegate.CreateDelegate(delegateType, p.target, p.methodName));
                }
            }
            calls.AddRange(runtimeCalls);
            return calls;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        // For the host and tests: a listener wired as the inspector does (call must be a method of an Object).
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistentCall(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Calls(typeof(UnityAction)))
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        // For the host and tests: a listener wired as the inspector does (call must be a method of an Object).
        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistentCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls(typeof(UnityAction<T0>)))
            {
                call(arg0);
            }
        }
    }
}
