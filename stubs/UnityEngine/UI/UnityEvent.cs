// Stand-in for UnityEngine.Events (engine stand-in; no Unity here): UnityAction and UnityEvent, which call their listeners in order;
// and for UnityEditor.Events.UnityEventTools, the inspector's wiring of a scene's listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // The listeners, called in order. Persistent listeners are what a scene wires in the inspector
    // (UnityEventTools here; there are no scene files): called first, kept by RemoveAllListeners.
    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> persistentCalls = new List<Delegate>();
        readonly List<Delegate> runtimeCalls = new List<Delegate>();

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }

        internal void AddPersistentCall(Delegate call)
        {
            persistentCalls.Add(call);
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
            List<Delegate> calls = new List<Delegate>(persistentCalls);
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

namespace UnityEditor.Events
{
    // The inspector's wiring of a scene's listener (what a scene file holds).
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call)
        {
            unityEvent.AddPersistentCall(call);
        }
    }
}
