// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject (engine stand-in; no Unity
// here). Load finds, under the Resources folder beside the game: a prefab the host registered; a
// ScriptableObject from a JSON file (.json or .asset), filled by JsonUtility; a blank Material from a
// .mat file; a blank AudioClip from an .ogg or .wav file; a TextAsset from any other file. Anything else
// (Material, Texture, AudioClip, an unregistered prefab…) is a blank placeholder named after its path,
// but for a path in a folder that is shipped here: that asset is missing, and Load gives null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text)
        {
            data = System.Text.Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // The Resources folder: `Resources` beside the game's assembly.
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        // The host registers each prefab the code loads by path, with its components.
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabBuilders[path] = build;
            loaded.Remove(path + "|" + typeof(GameObject).FullName);
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            bool wantsComponent = typeof(Component).IsAssignableFrom(systemTypeInstance);
            Type type = wantsComponent ? typeof(GameObject) : systemTypeInstance;
            string key = path + "|" + type.FullName;
            Object asset;
            if (!loaded.TryGetValue(key, out asset) || asset == null)
            {
                asset = Find(path, type);
                loaded[key] = asset;
            }
            if (wantsComponent && asset is GameObject)
            {
                return ((GameObject)asset).GetComponent(systemTypeInstance);
            }
            return asset;
        }

        static Object Find(string path, Type type)
        {
            Func<GameObject> build;
            if (prefabBuilders.TryGetValue(path, out build) && type.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject prefab = PlayerLoop.BuildAsset(build);
                prefab.name = Path.GetFileName(path);
                return prefab;
            }
            string file = FindFile(path);
            if (file != null)
            {
                Type assetType = AssetType(file, type);
                if (assetType != null)
                {
                    ScriptableObject so = ScriptableObject.CreateInstance(assetType);
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                    so.name = Path.GetFileName(path);
                    return so;
                }
                // As in Unity, a material's file (.mat) makes a Material, even for an untyped Load.
                if (file.EndsWith(".mat") && type.IsAssignableFrom(typeof(Material)))
                {
                    return Placeholder(path, typeof(Material));
                }
                // So does a sound file make an AudioClip.
                if ((file.EndsWith(".ogg") || file.EndsWith(".wav")) && type.IsAssignableFrom(typeof(AudioClip)))
                {
                    return Placeholder(path, typeof(AudioClip));
                }
                if (type.IsAssignableFrom(typeof(TextAsset)))
                {
                    TextAsset text = new TextAsset(File.ReadAllBytes(file));
                    text.name = Path.GetFileName(path);
                    return text;
                }
            }
            return Placeholder(path, type);
        }

        // A ScriptableObject asset is a JSON file; as in Unity's asset files, its "m_Script" names
        // the class, so that an untyped Load knows what to make.
        static Type AssetType(string file, Type wanted)
        {
            if (!file.EndsWith(".json") && !file.EndsWith(".asset"))
            {
                return null;
            }
            Type named = null;
            Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JToken.Parse(File.ReadAllText(file)) as Newtonsoft.Json.Linq.JObject;
            Newtonsoft.Json.Linq.JToken script = json != null ? json["m_Script"] : null;
            if (script != null)
            {
                foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    named = named ?? assembly.GetType((string)script, false);
                }
            }
            if (named != null && wanted.IsAssignableFrom(named) && typeof(ScriptableObject).IsAssignableFrom(named))
            {
                return named;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(wanted) && !wanted.IsAbstract && wanted != typeof(ScriptableObject))
            {
                return wanted;
            }
            return null;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(root, path);
            string folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string name = Path.GetFileName(full);
            foreach (string candidate in Directory.GetFiles(folder, name + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(candidate) == name && !candidate.EndsWith(".meta"))
                {
                    return candidate;
                }
            }
            return File.Exists(full) ? full : null;
        }

        // A blank asset named after its path; an unknown type is taken for a prefab.
        static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(TextAsset))
            {
                return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                // A folder shipped under Resources holds all its assets: what it lacks is missing, as in Unity.
                if (path.Contains("/") && Directory.Exists(Path.GetDirectoryName(Path.Combine(root, path))))
                {
                    return null;
                }
                return PlayerLoop.BuildAsset(() => new GameObject(name));
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            Object placeholder = (Object)Activator.CreateInstance(type);
            placeholder.name = name;
            return placeholder;
        }
    }
}
