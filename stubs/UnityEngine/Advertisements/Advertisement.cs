// Stand-in for Unity Ads 2.x/3.x (UnityEngine.Advertisements): initialised with a game id in test mode it has a test ad
// ready, which plays to its end; otherwise no ad is ever ready and showing one fails.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        // A test ad is ready once initialised with a game id in test mode.
        static bool testAd;

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            testAd = !string.IsNullOrEmpty(gameId) && testMode;
        }

        public static bool IsReady(string placementId)
        {
            return testAd;
        }

        // Plays the test ad to its end, or shows nothing; the result callback gets Finished or Failed at the start of the next frame.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement (stand-in): " + (testAd ? "plays the test ad" : "no ad to show") + " for placement " + (placementId ?? "(default)"));
            Action<ShowResult> callback = showOptions == null ? null : showOptions.resultCallback;
            if (callback != null)
            {
                ShowResult result = testAd ? ShowResult.Finished : ShowResult.Failed;
                PlayerLoop.Post(() => callback(result));
            }
        }
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}
