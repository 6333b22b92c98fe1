// Stand-in for the Google Mobile Ads (AdMob) Unity plugin (GoogleMobileAds.Api): an ad network
// that fills every request. A load is answered one frame later in simulated time (AdLoaded), as the
// network answers asynchronously; a loaded banner is on screen until hidden; an interstitial's Show
// raises AdOpened, AdClosing and AdClosed, after which it must be loaded again.
// A request goes unfilled only when the host makes the network unreachable
// (Application.internetReachability = NetworkReachability.NotReachable): the load then fails one
// frame later with AdFailedToLoad ("Network Error"), as the SDK does offline.
using System;
using System.Collections;
using UnityEngine;

// The player never clicks an ad away from the application here, so AdLeftApplication stays unraised.
#pragma warning disable CS0067

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        private readonly string m_name;

        private AdSize(string name) { m_name = name; }

        public static readonly AdSize Banner = new AdSize("320x50");
        public static readonly AdSize MediumRectangle = new AdSize("300x250");
        public static readonly AdSize IABBanner = new AdSize("468x60");
        public static readonly AdSize Leaderboard = new AdSize("728x90");
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        public override string ToString() { return m_name; }
    }

    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        private readonly AdNetwork.Request m_request = new AdNetwork.Request();
        private bool m_hidden;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            m_request.What = "banner " + adSize + " at " + position + " for " + adUnitId;
        }

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;

        /// <summary>A loaded banner shows at once, until hidden.</summary>
        public void LoadAd(AdRequest request)
        {
            m_hidden = false;
            m_request.Send(() => AdLoaded?.Invoke(this, EventArgs.Empty),
                message => AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = message }));
        }

        public void Hide() { m_hidden = true; }
        public void Destroy() { m_request.Cancel(); }

        public override string ToString() { return m_request.What + (m_request.Filled && !m_hidden ? " (shown)" : ""); }
    }

    public class InterstitialAd
    {
        private readonly AdNetwork.Request m_request = new AdNetwork.Request();

        public InterstitialAd(string adUnitId)
        {
            m_request.What = "interstitial for " + adUnitId;
        }

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;

        public void LoadAd(AdRequest request)
        {
            m_request.Send(() => AdLoaded?.Invoke(this, EventArgs.Empty),
                message => AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = message }));
        }

        public bool IsLoaded() { return m_request.Filled; }

        /// <summary>Shows a loaded ad, which the player then closes; an ad is shown once.</summary>
        public void Show()
        {
            if (!m_request.Filled)
            {
                Debug.Log("GoogleMobileAds: the " + m_request.What + " is not ready to be shown.");
                return;
            }
            m_request.Filled = false;
            AdOpened?.Invoke(this, EventArgs.Empty);
            AdClosing?.Invoke(this, EventArgs.Empty);
            AdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { m_request.Cancel(); }
    }

    /// <summary>The network's side: one ad request at a time per ad object, answered a frame later
    /// on a hidden host object.</summary>
    internal static class AdNetwork
    {
        internal sealed class Request
        {
            private int m_id;
            private bool m_destroyed;

            public string What { get; set; }
            public bool Filled { get; set; }

            public void Send(Action onLoaded, Action<string> onFailed)
            {
                if (m_destroyed) return;
                int id = ++m_id;
                Filled = false;
                Later(() =>
                {
                    // A newer request or a Destroy meanwhile drops this answer.
                    if (m_destroyed || id != m_id) return;
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        onFailed("Network Error");
                        return;
                    }
                    Filled = true;
                    onLoaded();
                });
            }

            public void Cancel()
            {
                m_destroyed = true;
                Filled = false;
            }
        }

        private class Host : MonoBehaviour { }

        private static Host s_host;

        private static void Later(Action answer)
        {
            if (s_host == null)
            {
                var go = new GameObject("GoogleMobileAds");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_host = go.AddComponent<Host>();
            }
            s_host.StartCoroutine(NextFrame(answer));
        }

        private static IEnumerator NextFrame(Action answer)
        {
            yield return null;
            answer();
        }
    }
}
