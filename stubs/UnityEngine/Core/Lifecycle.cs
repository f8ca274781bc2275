// Part of the engine stand-in (no Unity here): when Awake, OnEnable, OnDisable and OnDestroy
// run, and how messages reach a script's methods, private ones included.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.awoken)
            {
                return;
            }
            mb.awoken = true;
            // Awake is called here without checking activeInHierarchy, unlike Unity, which holds
            // Awake back until the object is active.
            Messages.Call(mb, "Awake");
            if (mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                Messages.Call(mb, "OnEnable");
            }
        }

        internal static void HierarchyActiveChanged(GameObject root, bool active)
        {
            List<GameObject> changed = new List<GameObject>();
            Collect(root, changed);
            foreach (GameObject go in changed)
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed || go.isAsset)
                    {
                        continue;
                    }
                    if (active)
                    {
                        if (!mb.awoken)
                        {
                            Awaken(mb);
                        }
                        else if (mb.enabledValue)
                        {
                            Messages.Call(mb, "OnEnable");
                        }
                    }
                    else
                    {
                        PlayerLoop.StopCoroutines(mb, co => true);
                        if (mb.awoken && mb.enabledValue)
                        {
                            Messages.Call(mb, "OnDisable");
                        }
                    }
                }
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelfValue)
                {
                    Collect(child.gameObject, list);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            Messages.Call(mb, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void Teardown(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.torndown)
            {
                return;
            }
            mb.torndown = true;
            PlayerLoop.StopCoroutines(mb, co => true);
            PlayerLoop.CancelInvokes(mb);
            if (mb.awoken && mb.enabledValue && mb.gameObject.activeInHierarchy)
            {
                Messages.Call(mb, "OnDisable");
            }
            if (mb.awoken)
            {
                Messages.Call(mb, "OnDestroy");
            }
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<string, MethodInfo[]> cache = new Dictionary<string, MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo[] Find(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + "|" + name;
            MethodInfo[] found;
            if (!cache.TryGetValue(key, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                            && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                cache[key] = found;
            }
            return found;
        }

        internal static bool HasMethod(object target, string name)
        {
            return Find(target.GetType(), name).Length > 0;
        }

        // Unity's SendMessage: a method taking the value, or taking nothing.
        internal static bool Send(object target, string name, object value)
        {
            MethodInfo match = null;
            foreach (MethodInfo m in Find(target.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    match = m;
                    break;
                }
                if (ps.Length == 0 && match == null)
                {
                    match = m;
                }
            }
            if (match == null)
            {
                return false;
            }
            Invoke(target, match, match.GetParameters().Length == 1 ? new object[] { value } : null);
            return true;
        }

        internal static object Call(object target, string name)
        {
            return Call(target, name, null);
        }

        internal static object Call(object target, string name, object value)
        {
            foreach (MethodInfo m in Find(target.GetType(), name))
            {
                int count = m.GetParameters().Length;
                if (count == 0 && value == null)
                {
                    return Invoke(target, m, null);
                }
                if (count == 1 && (value != null || !m.GetParameters()[0].ParameterType.IsValueType))
                {
                    return Invoke(target, m, new object[] { value });
                }
            }
            return null;
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
