// Stand-in for UnityEngine.AssetBundle and Caching (engine stand-in; no Unity here): a bundle is a name; its assets load as Resources.Load loads them.
using System;
using System.IO;

namespace UnityEngine
{
    // An asset loads as Resources.Load loads it: a file under Resources, a prefab the host registered (its name in any case), else a blank placeholder named after it.
    public sealed class AssetBundle : Object
    {
        internal AssetBundle(string name)
        {
            this.name = name;
        }

        // A bundle for a file that exists, else null (and Unity's error).
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return new AssetBundle(Path.GetFileName(path));
        }

        // The bundle's main asset: a placeholder named after the bundle.
        [Obsolete("mainAsset has been made obsolete. Please use the new AssetBundle build system introduced in 5.0 and check BuildAssetBundles documentation for details.")]
        public Object mainAsset
        {
            get { return Resources.Load(Path.GetFileNameWithoutExtension(name)); }
        }

        public Object LoadAsset(string name, Type type)
        {
            return Resources.Load(Resources.RegisteredName(name), type);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return Resources.Load<T>(Resources.RegisteredName(name));
        }

        // The registered scene the bundle is named after (asb_<scene name, lower case>.unity3d), as a project path.
        public string[] GetAllScenePaths()
        {
            return SceneManagement.SceneManager.RegisteredNames().FindAll(s => ("asb_" + s + ".unity3d").Equals(name, StringComparison.OrdinalIgnoreCase))
                .ConvertAll(s => "Assets/Scenes/" + s + ".unity").ToArray();
        }
    }

    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }

        /// <summary>
        /// Clears nothing and always reports success; Unity deletes the cached bundles and returns
        /// false while one is in use.
        /// </summary>
        public static bool CleanCache()
        {
            return true;
        }
    }
}
