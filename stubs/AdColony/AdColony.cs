// Stand-in for the AdColony Unity plugin (global AdColony, AdColonyAd): an ad network that fills
// every request. Configure makes each zone given a video ready (OnAdAvailabilityChange), answered
// at once; a zone stays ready after a show, since the network fills every request. ShowVideoAd
// raises OnVideoStarted, then OnVideoFinished and OnVideoFinishedWithInfo; ShowV4VC does the same
// and reports the zone's reward (OnV4VCResult: success, the currency "credits", 1 a view) before
// the finish. The callbacks are static fields that the caller assigns and clears with '='.
// Nothing is ready before Configure or while the host makes the network unreachable
// (Application.internetReachability = NetworkReachability.NotReachable).
using System.Collections.Generic;
using UnityEngine;

public class AdColonyAd
{
    /// <summary>Whether the ad was seen to its end.</summary>
    public bool shown;
}

public class AdColony
{
    public delegate void VideoStartedDelegate();
    public delegate void VideoFinishedDelegate(bool ad_shown);
    public delegate void VideoFinishedWithInfoDelegate(AdColonyAd ad_shown);
    public delegate void V4VCResultDelegate(bool success, string name, int amount);
    public delegate void AdAvailabilityChangeDelegate(bool available, string zone_id);

    public static VideoStartedDelegate OnVideoStarted;
    public static VideoFinishedDelegate OnVideoFinished;
    public static VideoFinishedWithInfoDelegate OnVideoFinishedWithInfo;
    public static V4VCResultDelegate OnV4VCResult;
    public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;

    private const string RewardName = "credits";
    private const int RewardAmount = 1;

    private static readonly HashSet<string> s_zones = new HashSet<string>();

    static AdColony()
    {
        EngineHost.ResetHandlers += () =>
        {
            s_zones.Clear();
            OnVideoStarted = null;
            OnVideoFinished = null;
            OnVideoFinishedWithInfo = null;
            OnV4VCResult = null;
            OnAdAvailabilityChange = null;
        };
    }

    public static void Configure(string app_version, string app_id, params string[] zone_ids)
    {
        Debug.Log("AdColony: configured " + app_id + " (" + app_version + ")");
        foreach (string zone in zone_ids)
        {
            if (string.IsNullOrEmpty(zone) || !s_zones.Add(zone)) continue;
            if (OnAdAvailabilityChange != null) OnAdAvailabilityChange(true, zone);
        }
    }

    public static bool IsVideoAvailable(string zone_id)
    {
        return zone_id != null && s_zones.Contains(zone_id)
            && Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static bool ShowVideoAd(string zone_id = null)
    {
        return Play(zone_id, false);
    }

    public static bool ShowV4VC(bool popup_result, string zone_id = null)
    {
        return Play(zone_id, true);
    }

    private static bool Play(string zone, bool v4vc)
    {
        if (!IsVideoAvailable(zone))
        {
            Debug.Log("AdColony: no video ready in zone " + zone);
            return false;
        }
        if (OnVideoStarted != null) OnVideoStarted();
        if (v4vc && OnV4VCResult != null) OnV4VCResult(true, RewardName, RewardAmount);
        if (OnVideoFinished != null) OnVideoFinished(true);
        if (OnVideoFinishedWithInfo != null) OnVideoFinishedWithInfo(new AdColonyAd { shown = true });
        return true;
    }
}
