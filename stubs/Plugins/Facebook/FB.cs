// Stand-in for the Facebook SDK for Unity: it initialises, but signs nobody in (every login comes back cancelled).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        // Nobody is ever signed in.
        public static bool IsLoggedIn
        {
            get { return false; }
        }

        // Succeeds; onInitComplete runs at the start of the next frame.
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            PlayerLoop.Post(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        // Shows no dialog: the answer, at the start of the next frame, is a cancelled login.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Debug.Log("FB (stand-in): login asked for " + (permissions == null ? "no permissions" : string.Join(",", permissions)) + "; nobody is signed in, answering cancelled");
            PlayerLoop.Post(() =>
            {
                if (callback != null)
                {
                    callback(new LoginResult());
                }
            });
        }

        private sealed class LoginResult : ILoginResult
        {
            private readonly Dictionary<string, object> resultDictionary = new Dictionary<string, object>();

            public string Error
            {
                get { return null; }
            }

            public bool Cancelled
            {
                get { return true; }
            }

            public string RawResult
            {
                get { return "{\"cancelled\":true}"; }
            }

            public IDictionary<string, object> ResultDictionary
            {
                get { return resultDictionary; }
            }
        }
    }
}
