// Stand-in for Unity Ads 2.x/3.x (UnityEngine.Advertisements): it initialises, but no ad is ever ready and showing one fails.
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

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        // No ad is ever ready.
        public static bool IsReady(string placementId)
        {
            return false;
        }

        // Shows nothing; the result callback gets Failed at the start of the next frame.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement (stand-in): no ad to show for placement " + (placementId ?? "(default)"));
            Action<ShowResult> callback = showOptions == null ? null : showOptions.resultCallback;
            if (callback != null)
            {
                PlayerLoop.Post(() => callback(ShowResult.Failed));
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
