// Stand-in for the Facebook SDK for Unity (a sign-in service; no Facebook here): it initialises, and a login signs in
// the stand-in's test user of this device, as the ads stand-in's test mode plays a test ad. The user's id and access
// token are made from SystemInfo.deviceUniqueIdentifier: the same on every start of one device, other on another.
// The token is "stand-in-token-" and the user's id; the server stand-in takes it for that user.
using System;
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

        // True once a login has signed the test user in.
        public static bool IsLoggedIn { get; private set; }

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

        // Shows no dialog: the answer, at the start of the next frame, is the test user's successful login.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string userId = Convert.ToUInt64(SystemInfo.deviceUniqueIdentifier.Substring(0, 13), 16).ToString();
            Debug.Log("FB (stand-in): login asked for " + (permissions == null ? "no permissions" : string.Join(",", permissions)) + "; test user " + userId + " signed in");
            PlayerLoop.Post(() =>
            {
                IsLoggedIn = true;
                if (callback != null)
                {
                    callback(new LoginResult(userId, "stand-in-token-" + userId));
                }
            });
        }

        private sealed class LoginResult : ILoginResult
        {
            private readonly Dictionary<string, object> resultDictionary = new Dictionary<string, object>();

            public LoginResult(string userId, string accessToken)
            {
                resultDictionary["user_id"] = userId;
                resultDictionary["access_token"] = accessToken;
            }

            public string Error
            {
                get { return null; }
            }

            public bool Cancelled
            {
                get { return false; }
            }

            public string RawResult
            {
                get { return "{\"user_id\":\"" + resultDictionary["user_id"] + "\",\"access_token\":\"" + resultDictionary["access_token"] + "\"}"; }
            }

            public IDictionary<string, object> ResultDictionary
            {
                get { return resultDictionary; }
            }
        }
    }
}
