// Part of the engine stand-in (no Unity here): Instantiate's copy of a GameObject, its children
// and its components. Scripts' fields are copied by Unity's serialization rules (public or
// [SerializeField], not [NonSerialized]; the engine's own components copy every field); lists,
// arrays and [Serializable] classes are copied deeply, and references into the copied hierarchy point at the copies. The clone wakes once whole.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class GameObjectCloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Clone(GameObject source, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            bool before = PlayerLoop.buildingAsset;
            PlayerLoop.buildingAsset = true;
            GameObject clone;
            try
            {
                clone = CopyObject(source, map, pairs);
                clone.name = source.name + "(Clone)";
            }
            finally
            {
                PlayerLoop.buildingAsset = before;
            }
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            }
            MakeLive(clone);
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            if (placed)
            {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            if (clone.activeInHierarchy)
            {
                foreach (GameObject go in Subtree(clone))
                {
                    if (!go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in go.components.ToArray())
                    {
                        if (!c.destroyed)
                        {
                            Lifecycle.Awaken(c);
                        }
                    }
                }
            }
            return clone;
        }

        static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name, true, false);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelfValue;
            copy.hideFlags = source.hideFlags;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachClonedComponent(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
                if (c is Transform)
                {
                    copy.SetTransform((Transform)cc);
                    ((Transform)cc).CopyLocal((Transform)c);
                }
                if (c is Behaviour)
                {
                    ((Behaviour)cc).enabledValue = ((Behaviour)c).enabledValue;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyObject(child.gameObject, map, pairs);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void MakeLive(GameObject go)
        {
            go.isAsset = false;
            PlayerLoop.Register(go);
            foreach (Transform child in go.transform.children)
            {
                MakeLive(child.gameObject);
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in Subtree(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            bool engine = IsEngineType(type);
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral)
                    {
                        continue;
                    }
                    if (!engine && !IsSerialized(f))
                    {
                        continue;
                    }
                    // Unlike Unity, a public or [SerializeField] field whose type Unity's
                    // serializer skips, such as a delegate, an interface or a Dictionary, is still
                    // copied here from the original, where Unity leaves it as the new object's
                    // constructor set it.
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null stays null here; Unity's serializer instead gives a null field of a
            // [Serializable] class type a new instance on the copy.
            if (value == null)
            {
                return null;
            }
            Object unityObject = value as Object;
            if (unityObject != null)
            {
                Object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : value;
            }
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (type.IsClass && type != typeof(string) && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type))
            {
                object copy = type.GetConstructor(Fields, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, type, map);
                return copy;
            }
            return value;
        }

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object o)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
            }
        }
    }
}
