// Stand-in for UnityEngine.SceneManagement (engine stand-in; no Unity here). No scene files: the
// host registers a builder under each scene name. Loading a scene, at the end of the frame, destroys
// what is not kept by DontDestroyOnLoad, runs the builder and sends OnLevelWasLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        static string pending;
        static AsyncOperation pendingOperation;

        public static void Register(string sceneName, Action build)
        {
            builders.RemoveAll(b => b.Key == sceneName);
            builders.Add(new KeyValuePair<string, Action>(sceneName, build));
        }

        internal static List<string> RegisteredNames()
        {
            return builders.ConvertAll(b => b.Key);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pending = sceneName;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            string name = pending;
            AsyncOperation operation = pendingOperation;
            pending = null;
            pendingOperation = null;
            LoadNow(name);
            if (operation != null)
            {
                operation.isDone = true;
            }
        }

        // Loads the scene at once: used by the player's start and by LoadPending.
        public static void LoadNow(string sceneName)
        {
            int index = builders.FindIndex(b => b.Key == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad)
                {
                    go.DestroyNow();
                }
            }
            builders[index].Value();
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && Messages.HasMethod(c, "OnLevelWasLoaded"))
                    {
                        Messages.Call(c, "OnLevelWasLoaded", index);
                    }
                }
            }
        }
    }
}
