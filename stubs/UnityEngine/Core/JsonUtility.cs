// Stand-in for UnityEngine.JsonUtility (engine stand-in; no Unity here). Unity's rules: public and
// [SerializeField] fields, not [NonSerialized], static or readonly ones; no properties; enums as
// numbers; references to engine objects are not written. Handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object)
                    && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    List<MemberInfo> declared = new List<MemberInfo>();
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serializable(f.FieldType, true))
                        {
                            continue;
                        }
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        {
                            declared.Add(f);
                        }
                    }
                    members.InsertRange(0, declared);
                }
                return members;
            }

            // Unity writes primitives, strings, enums, its value types, [Serializable] classes and
            // structs, and one level of arrays or List<T> of those; no dictionaries, no engine objects.
            static bool Serializable(Type t, bool allowList)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                {
                    return true;
                }
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract)
                {
                    return false;
                }
                if (t.IsArray)
                {
                    return allowList && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
                }
                if (t.IsGenericType)
                {
                    return allowList && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0], false);
                }
                return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine");
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract)
                {
                    contract.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                }
                return contract;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Double
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            // Any type goes on to Newtonsoft here, so this stub writes a top-level array, list or
            // primitive. Unity's JsonUtility supports only a MonoBehaviour, a ScriptableObject or
            // a plain class or struct at the top level.
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            // Any target type is parsed here, top-level arrays and primitives included, which
            // Unity's JsonUtility does not support.
            return JsonConvert.DeserializeObject(json, type, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json))
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            }
        }
    }
}
