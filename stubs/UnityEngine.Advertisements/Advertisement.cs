// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad network that fills every request.
// After Initialize every placement is ready, and stays ready after a show; Show plays the ad to its
// end and answers the caller's resultCallback with ShowResult.Finished at once. Before Initialize,
// or while the host makes the network unreachable
// (Application.internetReachability = NetworkReachability.NotReachable), nothing is ready and a
// Show answers ShowResult.Failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static string s_gameId;

        static Advertisement()
        {
            EngineHost.ResetHandlers += () => { s_gameId = null; };
        }

        /// <summary>The players that Unity Ads runs on; the host's players all count.</summary>
        public static bool isSupported { get { return true; } }

        public static void Initialize(string appId, bool testMode = false)
        {
            s_gameId = appId ?? string.Empty;
            Debug.Log("UnityAds: initialized game " + appId + (testMode ? " in test mode" : ""));
        }

        /// <summary>Null asks about the default placement.</summary>
        public static bool IsReady(string zoneId = null)
        {
            return s_gameId != null && Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static void Show(string zoneId = null, ShowOptions options = null)
        {
            ShowResult result = IsReady(zoneId) ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("UnityAds: " + (zoneId ?? "default placement") + " " + result);
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}
