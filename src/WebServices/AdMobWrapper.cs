/*
 * Manages AdMob banners and interstitial ads, each named by an alias that must appear in the
 * settings lists of the AdMobSettings asset. Every public method first checks the alias for null
 * and then whether Initialize has stored settings. It then finds or lazily creates a per-alias
 * wrapper and hands the call to it. Banner wrappers create a new BannerView on each Show.
 * Interstitial wrappers send one request at a time and then poll each frame, in a coroutine run on
 * this singleton, until the ad loads, fails or times out. Release clears the settings and destroys
 * every ad object, but the wrappers stay in their dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using Cyvatix.Core;
using UnityEngine;

namespace Cyvatix.WebServices
{
    /// <summary>
    /// Обертка сервиса рекламы 'AdMob'.
    /// </summary>
    public class AdMobWrapper : SingletonGlobal<AdMobWrapper>
                              , IBanners, IInitialization, IInterstitials
    {
        #region AdMobWrapper.BannerWrapper

        /// <summary>
        /// Обертка баннера рекламы AdMob (AdMobWrapper.BannerWrapper).
        ///
        /// Предназначен для внутреннего использования.
        /// </summary>
        private class BannerWrapper
        {
            /// <summary>
            /// Конструктор.
            /// </summary>
            public BannerWrapper(AdMobSettings.Banner bannerSettings)
            {
                // The settings object is held by reference, and Show reads its unit ID, size and
                // layout again on every call.
                Settings = bannerSettings;
            }

            /// <summary>
            /// Показывается ли баннер.
            /// </summary>
            public bool IsShowed { get; private set; }

            /// <summary>
            /// The alias in these settings is used only in log messages; the dictionary key chosen
            /// by AdMobWrapper identifies the wrapper.
            /// </summary>
            private AdMobSettings.Banner Settings { get; set; }
            /// <summary>
            /// Null until the first Show and again after Destroy; Hide leaves it set.
            /// </summary>
            private BannerView Banner { get; set; }

            /// <summary>
            /// Освободить ресурсы.
            /// </summary>
            public void Destroy()
            {
                // A wrapper that was never shown has no view, so Destroy does nothing for it and
                // can be called more than once. Without a view the banner is no longer showing.
                if (Banner != null)
                {
                    Banner.Destroy();
                    Banner = null;
                }
                IsShowed = false;
            }

            /// <summary>
            /// Показать баннер.
            /// </summary>
            public void Show(Action<bool> onResult = null)
            {
                // Баннер уже показывается?
                if (IsShowed)
                {
                    // A repeated Show reports false and leaves the current view untouched.
                    Log.Warning("Баннер с псевдонимом '{0}' уже показывается.", Settings.m_alias);
                    if (onResult != null) onResult(false);
                    return;
                }

                // Размер баннера
                AdSize size = AdSize.SmartBanner;
                // If m_size matches none of the cases, such as a value cast from an integer
                // outside the enum, the size stays SmartBanner.
                switch (Settings.m_size)
                {
                    case BannerSize.BANNER:
                        size = AdSize.Banner;
                        break;

                    case BannerSize.IAB_BANNER:
                        size = AdSize.IABBanner;
                        break;

                    case BannerSize.LEADERBOARD:
                        size = AdSize.Leaderboard;
                        break;

                    case BannerSize.MEDIUM_RECTANGLE:
                        size = AdSize.MediumRectangle;
                        break;

                    case BannerSize.SMART_BANNER:
                        size = AdSize.SmartBanner;
                        break;
                }

                // Расположение баннера
                AdPosition position = AdPosition.Top;
                // Any m_layout other than BOTTOM or TOP keeps the default Top position.
                switch (Settings.m_layout)
                {
                    case BannerLayout.BOTTOM:
                        position = AdPosition.Bottom;
                        break;

                    case BannerLayout.TOP:
                        position = AdPosition.Top;
                        break;
                }

                // Загрузка баннера. A view left hidden by Hide is destroyed before the new one
                // replaces it.
                Destroy();
                // A new view is built on every Show, so edits to the settings between calls take
                // effect at the next Show.
                Banner = new BannerView(Settings.m_adUnitID, size, position);
                // All six handlers below have empty bodies; neither IsShowed nor the reported
                // result depends on these events.
                Banner.AdLoaded += OnAdLoaded;
                Banner.AdFailedToLoad += OnAdFailedToLoad;
                Banner.AdOpened += OnAdOpened;
                Banner.AdClosing += OnAdClosing;
                Banner.AdClosed += OnAdClosed;
                Banner.AdLeftApplication += OnAdLeftApplication;

                // A default request with no targeting options is sent.
                AdRequest request = new AdRequest.Builder().Build();
                Banner.LoadAd(request);

                // The banner counts as showing, and true is reported, as soon as the request is
                // sent, before AdLoaded is raised.
                IsShowed = true;
                if (onResult != null) onResult(true);
            }

            /// <summary>
            /// Скрыть баннер.
            /// </summary>
            public void Hide(Action<bool> onResult = null)
            {
                // A banner that was hidden, destroyed by Release, or never shown reports false
                // here.
                if (!IsShowed)
                {
                    Log.Warning("Баннер с псевдонимом '{0}' не показывается.", Settings.m_alias);
                    if (onResult != null) onResult(false);
                    return;
                }

                // The view is only hidden, not destroyed; the next Show destroys it and replaces
                // Banner with a new BannerView.
                IsShowed = false;
                // Banner cannot be null here, because IsShowed becomes true only after Show
                // assigns it, and Destroy clears both together.
                Banner.Hide();
                if (onResult != null) onResult(true);
            }

            private void OnAdLoaded(object sender, EventArgs args)
            {
            }

            private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
            {
            }

            private void OnAdOpened(object sender, EventArgs args)
            {
            }

            private void OnAdClosing(object sender, EventArgs args)
            {
            }

            private void OnAdClosed(object sender, EventArgs args)
            {
            }

            private void OnAdLeftApplication(object sender, EventArgs args)
            {
            }
        }

        #endregion

        #region AdMobWrapper.InterstitialWrapper

        /// <summary>
        /// Обертка полноэкранной рекламы AdMob (AdMobWrapper.InterstitialWrapper).
        ///
        /// Предназначен для внутреннего использования.
        /// </summary>
        private class InterstitialWrapper
        {
            /// <summary>
            /// Конструктор.
            /// </summary>
            public InterstitialWrapper(MonoBehaviour coroutineHost, AdMobSettings.Interstitial interstitialSettings)
            {
                // AdMobWrapper passes itself as the host, so a running wait stops when that object
                // is destroyed or its GameObject is deactivated.
                CoroutineHost = coroutineHost;
                Settings = interstitialSettings;
            }

            /// <summary>
            /// Была ли загружена реклама?
            /// </summary>
            public bool IsLoaded { get { return ((Interstitial != null) && (Interstitial.IsLoaded())); } }

            /// <summary>
            /// Unity coroutines need a MonoBehaviour to run on; this host runs WaitForLoad.
            /// </summary>
            private MonoBehaviour CoroutineHost { get; set; }
            private AdMobSettings.Interstitial Settings { get; set; }
            /// <summary>
            /// Non-null exactly while a WaitForLoad runs, so Load uses it to tell whether a request
            /// is already pending.
            /// </summary>
            private Coroutine LoadCoroutine { get; set; }
            /// <summary>
            /// The callers waiting on the running load; each hears its result.
            /// </summary>
            private Action<bool> OnLoadResult { get; set; }
            /// <summary>
            /// Set to null by Destroy, which runs on load failure, on close and on Release;
            /// IsLoaded is false while it is null.
            /// </summary>
            private InterstitialAd Interstitial { get; set; }

            /// <summary>
            /// Освободить ресурсы.
            /// </summary>
            public void Destroy()
            {
                // Destroy leaves LoadCoroutine and OnLoadResult alone, so a running wait sees the
                // null ad on its next frame and reports false.
                if (Interstitial != null)
                {
                    Interstitial.Destroy();
                    Interstitial = null;
                }
            }

            /// <summary>
            /// Загрузить полноэкранную рекламу.
            /// </summary>
            public void Load(Action<bool> onResult = null)
            {
                // Реклама уже загружена?
                if (IsLoaded)
                {
                    // A loaded ad is reported at once, and no new request is made.
                    Log.Info("Полноэкранная реклама с псевдонимом '{0}' загружена.", Settings.m_alias);
                    if (onResult != null) onResult(true);
                }
                else
                {
                    // While a wait is running, another Load starts no request and waits for that
                    // wait's result.
                    OnLoadResult += onResult;
                    // Only the first caller starts a request; later callers are added to
                    // OnLoadResult above and receive the same result.
                    if (LoadCoroutine == null)
                    {
                        // Запускаем загрузку рекламы. An ad left in place by a timed-out wait is
                        // destroyed first.
                        Destroy();
                        // A new InterstitialAd is created for each request, since an ad that was
                        // closed or failed has already been destroyed.
                        Interstitial = new InterstitialAd(Settings.m_adUnitID);
                        Interstitial.AdLoaded += OnAdLoaded;
                        Interstitial.AdFailedToLoad += OnAdFailedToLoad;
                        Interstitial.AdOpened += OnAdOpened;
                        Interstitial.AdClosing += OnAdClosing;
                        Interstitial.AdClosed += OnAdClosed;
                        Interstitial.AdLeftApplication += OnAdLeftApplication;

                        AdRequest request = new AdRequest.Builder().Build();
                        Interstitial.LoadAd(request);

                        // The wait starts after LoadAd, so its loop condition sees a non-null
                        // Interstitial on its first check.
                        LoadCoroutine = CoroutineHost.StartCoroutine(WaitForLoad());
                    }
                }
            }

            /// <summary>
            /// Показать полноэкранную рекламу.
            /// </summary>
            public void Show(Action<bool> onResult = null)
            {
                // Реклама уже загружена?
                if (!IsLoaded)
                {
                    // False is also reported while a load is still pending.
                    Log.Warning("Полноэкранная реклама с псевдонимом '{0}' не загружена.", Settings.m_alias);
                    if (onResult != null) onResult(false);
                }
                else
                {
                    // OnAdClosed destroys the ad, so each successful Load supports one Show.
                    Interstitial.Show();
                    if (onResult != null) onResult(true);
                }
            }

            /// <summary>
            /// Сопрограмма загрузки.
            /// </summary>
            private IEnumerator WaitForLoad()
            {
                // Time.time is scaled game time, so the limit advances with Time.timeScale. For
                // example, a wait started at 12.0 gives up once Time.time reaches 612.0.
                float time = Time.time;
                while (Interstitial != null && Time.time - time < 600f)
                {
                    // Checked once per frame. If the load fails, or the ad is shown or released
                    // meanwhile, Interstitial becomes null and the wait ends at once with false.
                    if (IsLoaded)
                    {
                        Log.Info("Полноэкранная реклама с псевдонимом '{0}' загружена.", Settings.m_alias);
                        // Cleared before the callers hear the result so a later Load, even one made
                        // from a callback, can start a new request.
                        Action<bool> onLoaded = OnLoadResult;
                        OnLoadResult = null;
                        LoadCoroutine = null;
                        if (onLoaded != null) onLoaded(true);
                        yield break;
                    }

                    // Wait one frame before checking again.
                    yield return null;
                }

                // A null ad means it failed to load or was destroyed while waiting. Otherwise the
                // 600-second limit ran out, and the ad object is left for the next Load to
                // destroy.
                if (Interstitial == null)
                {
                    Log.Warning("Полноэкранная реклама с псевдонимом '{0}' не загружена.", Settings.m_alias);
                }
                else
                {
                    Log.Warning("Истекло время ожидания загрузки полноэкранной рекламы с псевдонимом '{0}'.", Settings.m_alias);
                }
                // The same order as in the success path: the state is cleared first, so a callback
                // can call Load again.
                Action<bool> onResult = OnLoadResult;
                OnLoadResult = null;
                LoadCoroutine = null;
                if (onResult != null) onResult(false);
            }

            private void OnAdLoaded(object sender, EventArgs args)
            {
            }

            private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
            {
                // Destroying the ad makes the running wait end with false on its next frame.
                Destroy();
            }

            private void OnAdOpened(object sender, EventArgs args)
            {
            }

            private void OnAdClosing(object sender, EventArgs args)
            {
            }

            private void OnAdClosed(object sender, EventArgs args)
            {
                // The closed ad is released, so IsLoaded turns false until the next Load.
                Destroy();
            }

            private void OnAdLeftApplication(object sender, EventArgs args)
            {
            }
        }

        #endregion

        #region IBanners

        /// <summary>
        /// Константы размеров (BANNER, IAB_BANNER, LEADERBOARD, MEDIUM_RECTANGLE, SMART_BANNER).
        /// </summary>
        public enum BannerSize
        {
            /// <summary>
            /// BannerWrapper.Show maps each value to the AdSize with the matching name.
            /// </summary>
            BANNER,
            IAB_BANNER,
            LEADERBOARD,
            MEDIUM_RECTANGLE,
            SMART_BANNER
        }

        /// <summary>
        /// Константы расположения (TOP, BOTTOM).
        /// </summary>
        public enum BannerLayout
        {
            /// <summary>
            /// BannerWrapper.Show maps these values to AdPosition.Top and AdPosition.Bottom.
            /// </summary>
            TOP,
            BOTTOM
        }

        /// <summary>
        /// Показывается ли баннер с заданным псевдонимом?
        /// </summary>
        public bool IsBannerShowed(string alias)
        {
            // The result is false for a null alias, before Initialize, for an alias missing from
            // settings, or when the banner was never shown.
            if (alias == null)
            {
                Log.Error("Параметр 'alias' равен 'null'.");
                return false;
            }

            if (!IsInitialized)
            {
                Log.Error("Инициализация не была выполнена.");
                return false;
            }

            // List.Find returns the first entry whose alias matches exactly, or null. If aliases
            // are duplicated, the later entries are never used.
            AdMobSettings.Banner bannerSettings = Settings.m_banners.Find((banner) => { return (banner.m_alias == alias); });
            if (bannerSettings == null)
            {
                Log.Warning("Настройки баннера с псевдонимом '{0}' не найдены.", alias);
                return false;
            }

            // A missing wrapper means ShowBanner was never called for this alias, so the banner is
            // not showing.
            if (BannerWrappers.ContainsKey(alias))
            {
                return BannerWrappers[alias].IsShowed;
            }

            return false;
        }

        /// <summary>
        /// Показать баннер с заданным псевдонимом.
        /// </summary>
        public void ShowBanner(string alias, Action<bool> onResult = null)
        {
            if (alias == null)
            {
                Log.Error("Параметр 'alias' равен 'null'.");
                if (onResult != null) onResult(false);
                return;
            }

            if (!IsInitialized)
            {
                Log.Error("Инициализация не была выполнена.");
                if (onResult != null) onResult(false);
                return;
            }

            // Создаем объект баннера.
            if (!BannerWrappers.ContainsKey(alias))
            {
                // Settings are looked up only when the wrapper is first created. The wrapper then
                // keeps that settings object, even after Release and a new Initialize.
                AdMobSettings.Banner bannerSettings = Settings.m_banners.Find((banner) => { return (banner.m_alias == alias); });
                if (bannerSettings == null)
                {
                    Log.Warning("Настройки баннера с псевдонимом '{0}' не найдены.", alias);
                    if (onResult != null) onResult(false);
                    return;
                }

                BannerWrapper wrapper = new BannerWrapper(bannerSettings);
                // The ContainsKey check above keeps Add from throwing on a duplicate key.
                BannerWrappers.Add(alias, wrapper);
            }

            // The wrapper reports the result, including false when the banner is already showing.
            BannerWrappers[alias].Show(onResult);
        }

        /// <summary>
        /// Скрыть баннер с заданным псевдонимом.
        /// </summary>
        public void HideBanner(string alias, Action<bool> onResult = null)
        {
            if (alias == null)
            {
                Log.Error("Параметр 'alias' равен 'null'.");
                if (onResult != null) onResult(false);
                return;
            }

            if (!IsInitialized)
            {
                Log.Error("Инициализация не была выполнена.");
                if (onResult != null) onResult(false);
                return;
            }

            // Объект баннера существует?
            if (!BannerWrappers.ContainsKey(alias))
            {
                // A missing wrapper means ShowBanner was never called for this alias.
                Log.Warning("Баннер с псевдонимом '{0}' не показывается.", alias);
                if (onResult != null) onResult(false);
                return;
            }

            BannerWrappers[alias].Hide(onResult);
        }

        #endregion

        #region IInterstitials

        /// <summary>
        /// Была ли загружена полноэкранная реклама с заданным псевдонимом?
        /// </summary>
        public bool IsInterstitialLoaded(string alias)
        {
            if (alias == null)
            {
                Log.Error("Параметр 'alias' равен 'null'.");
                return false;
            }

            if (!IsInitialized)
            {
                Log.Error("Инициализация не была выполнена.");
                return false;
            }

            // The first matching entry is used, as in IsBannerShowed.
            AdMobSettings.Interstitial interstitialSettings = Settings.m_interstitials.Find((interstitial) => { return (interstitial.m_alias == alias); });
            if (interstitialSettings == null)
            {
                Log.Warning("Настройки полноэкранной рекламы с псевдонимом '{0}' не найдены.", alias);
                return false;
            }

            if (InterstitialWrappers.ContainsKey(alias))
            {
                return InterstitialWrappers[alias].IsLoaded;
            }

            return false;
        }

        /// <summary>
        /// Загрузить полноэкранную рекламу с заданным псевдонимом.
        /// </summary>
        public void LoadInterstitial(string alias, Action<bool> onResult = null)
        {
            if (alias == null)
            {
                Log.Error("Параметр 'alias' равен 'null'.");
                if (onResult != null) onResult(false);
                return;
            }

            if (!IsInitialized)
            {
                Log.Error("Инициализация не была выполнена.");
                if (onResult != null) onResult(false);
                return;
            }

            // Создаем объект полноэкранной рекламы.
            if (!InterstitialWrappers.ContainsKey(alias))
            {
                AdMobSettings.Interstitial interstitialSettings = Settings.m_interstitials.Find((interstitial) => { return (interstitial.m_alias == alias); });
                if (interstitialSettings == null)
                {
                    Log.Warning("Настройки полноэкранной рекламы с псевдонимом '{0}' не найдены.", alias);
                    if (onResult != null) onResult(false);
                    return;
                }

                // The wrapper runs its WaitForLoad coroutine on this singleton.
                InterstitialWrapper wrapper = new InterstitialWrapper(this, interstitialSettings);
                InterstitialWrappers.Add(alias, wrapper);
            }

            // Загружаем полноэкранную рекламу.
            InterstitialWrappers[alias].Load(onResult);
        }

        /// <summary>
        /// Показать полноэкранную рекламу с заданным псевдонимом.
        /// </summary>
        public void ShowInterstitial(string alias, Action<bool> onResult = null)
        {
            if (alias == null)
            {
                Log.Error("Параметр 'alias' равен 'null'.");
                if (onResult != null) onResult(false);
                return;
            }

            if (!IsInitialized)
            {
                Log.Error("Инициализация не была выполнена.");
                if (onResult != null) onResult(false);
                return;
            }

            // Объект полноэкранной рекламы существует?
            if (!InterstitialWrappers.ContainsKey(alias))
            {
                // No wrapper means LoadInterstitial was never called for this alias, so there is
                // nothing to show.
                Log.Warning("Полноэкранная реклама с псевдонимом '{0}' не загружена.", alias);
                if (onResult != null) onResult(false);
                return;
            }

            // Реклама уже загружена?
            InterstitialWrappers[alias].Show(onResult);
        }

        #endregion

        /// <summary>
        /// Настройки.
        /// </summary>
        public AdMobSettings Settings { get; private set; }

        /// <summary>
        /// Both dictionaries are keyed by alias and hold wrappers created on first use. Entries are
        /// never removed, including by Release.
        /// </summary>
        private Dictionary<string, BannerWrapper> BannerWrappers { get { return m_bannerWrappers; } }
        private Dictionary<string, InterstitialWrapper> InterstitialWrappers { get { return m_interstitialWrappers; } }

        private Dictionary<string, BannerWrapper> m_bannerWrappers = new Dictionary<string, BannerWrapper>();
        private Dictionary<string, InterstitialWrapper> m_interstitialWrappers = new Dictionary<string, InterstitialWrapper>();

        protected override void OnAwaken()
        {
            // Hides the singleton's GameObject from the Unity Hierarchy window.
            gameObject.hideFlags = HideFlags.HideInHierarchy;
        }

        protected override void OnDestroyed()
        {
            // The check avoids the warning that Release logs when it is called before
            // initialization.
            if (IsInitialized)
            {
                Log.Info("Будет выполнено освобождение ресурсов.");
                Release();
            }
        }

        #region IInitialization

        /// <summary>
        /// Инициализирована ли обертка сервиса (true - да, false - нет)?
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                // Initialization state is simply whether settings are stored; Release sets them
                // back to null.
                return (Settings != null);
            }
        }

        /// <summary>
        /// Выполнить инициализацию обертки сервиса.
        /// </summary>
        public void Initialize(ScriptableObject settings, Action<bool> onResult = null)
        {
            if (settings == null)
            {
                Log.Error("Параметр 'settings' равен 'null'.");
                if (onResult != null) onResult(false);
                return;
            }

            // A second Initialize is refused with false until Release clears the settings.
            if (IsInitialized)
            {
                Log.Warning("Инициализация уже была выполнена.");
                if (onResult != null) onResult(false);
                return;
            }

            // The "as" cast yields null for a ScriptableObject of another type, so Settings stays
            // null and the wrapper remains uninitialized.
            Settings = settings as AdMobSettings;
            if (Settings == null)
            {
                Log.Error("Не удалось преобразовать параметр 'settings' к требуемому типу.");
                if (onResult != null) onResult(false);
                return;
            }

            if (onResult != null) onResult(true);
        }

        /// <summary>
        /// Выполнить освобождение ресурсов обертки сервиса.
        /// </summary>
        public void Release(Action<bool> onResult = null)
        {
            if (!IsInitialized)
            {
                Log.Warning("Инициализация не была выполнена.");
                if (onResult != null) onResult(false);
                return;
            }

            // Clearing Settings first makes every public method fail its IsInitialized check from
            // here on.
            Settings = null;

            // Wrappers are destroyed but kept in the dictionaries. After a new Initialize they are
            // reused with their old settings; a destroyed banner no longer counts as showing.
            foreach (BannerWrapper wrapper in BannerWrappers.Values)
            {
                wrapper.Destroy();
            }
            foreach (InterstitialWrapper wrapper in InterstitialWrappers.Values)
            {
                wrapper.Destroy();
            }

            if (onResult != null) onResult(true);
        }

        #endregion
    }
}
