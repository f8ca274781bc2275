// Stand-in for UnityEngine.Application (engine stand-in; no Unity here): the Android player the game is made for.
// persistentDataPath comes from the environment variable BB_DATA, else a folder under home.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17
    }

    public static class Application
    {
        public static bool isEditor
        {
            // Fixed false; Unity gives true inside its editor.
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            // Always Android here, wherever the program runs; Unity gives the platform it actually
            // runs on.
            get { return RuntimePlatform.Android; }
        }

        public static bool runInBackground { get; set; }

        [Obsolete("bundleIdentifier is deprecated. Use identifier instead.")]
        public static string bundleIdentifier
        {
            get { return "com.blastbreaker.player"; }
        }

        // The player's data folder: the folder the game runs from.
        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("BB_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".blastbreaker");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerLoop.quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs; Unity opens the URL with the system.
            Debug.Log("Application.OpenURL " + url);
        }

        [Obsolete("Application.CaptureScreenshot is obsolete. Use ScreenCapture.CaptureScreenshot instead.")]
        public static void CaptureScreenshot(string filename)
        {
            Debug.Log("Application.CaptureScreenshot " + filename + " (nothing is drawn here)");
        }
    }
}
