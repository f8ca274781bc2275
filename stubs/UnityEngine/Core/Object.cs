// Stand-in for UnityEngine.Object (engine stand-in; no Unity here): names, instance ids,
// Unity's null rules for destroyed objects, Instantiate, Destroy and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        static int nextInstanceId = 0;
        internal int instanceId;
        internal bool destroyed;
        string objectName = "";

        public Object()
        {
            instanceId = --nextInstanceId;
        }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            // Only the short type name is used, so this gives "name (GameObject)". Unity gives the
            // namespace-qualified name, as in "name (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, true, position, rotation);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                sourceObject = sourceComponent.gameObject;
            }
            if (sourceObject == null)
            {
                // MemberwiseClone is a shallow copy, so the copy shares lists and other reference
                // fields with the original. Unity's Instantiate copies an object's serialized data
                // into a new instance.
                Object copy = (Object)original.MemberwiseClone();
                copy.instanceId = --nextInstanceId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = GameObjectCloner.Clone(sourceObject, parent, placed, position, rotation);
            if (sourceComponent != null)
            {
                int index = sourceObject.components.IndexOf(sourceComponent);
                return clone.components[index];
            }
            return clone;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// Unity does not mark DestroyImmediate obsolete, but this attribute makes every call to
        /// this overload raise a compiler warning.
        /// </summary>
        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj))
            {
                return;
            }
            // allowDestroyingAssets is ignored and assets are destroyed like anything else. Unity
            // refuses to destroy an asset unless that flag is true.
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }
    }
}
