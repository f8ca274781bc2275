// Stand-in for UnityEngine.Events (engine stand-in; no Unity here): UnityAction and UnityEvent, which call their listeners in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // The listeners, called in order. Persistent listeners are what a scene wires in the inspector;
    // there are no scene files here, so an event has none.
    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> runtimeCalls = new List<Delegate>();

        public int GetPersistentEventCount()
        {
            return 0;
        }

        public void RemoveAllListeners()
        {
            runtimeCalls.Clear();
        }

        internal void AddCall(Delegate call)
        {
            runtimeCalls.Add(call);
        }

        internal List<Delegate> Calls()
        {
            return new List<Delegate>(runtimeCalls);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Calls())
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

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls())
            {
                call(arg0);
            }
        }
    }
}
