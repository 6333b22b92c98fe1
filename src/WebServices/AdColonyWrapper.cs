/*
 * Wraps the AdColony SDK as a global singleton behind the shared initialization, connection and
 * interstitial interfaces. Calls go in order: Initialize stores an AdColonySettings asset, Connect
 * registers SDK event handlers and configures the SDK with every listed zone, and only then can
 * interstitials be loaded and shown by alias. The first LoadInterstitial for an alias creates an
 * inner wrapper, which polls the SDK for availability in a coroutine hosted on this object and
 * reports to every waiting caller. Release disconnects, drops the settings and forgets all
 * wrappers, and it runs automatically on destruction.
 */
namespace Cyvatix.WebServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Cyvatix.Core;
    using UnityEngine;

    /// <summary>
    /// Обертка AdColony.
    /// </summary>
    public class AdColonyWrapper : SingletonGlobal<AdColonyWrapper>, IConnection, IInitialization, IInterstitials
    {
        /// <summary>
        /// Полноэкранная реклама.
        /// </summary>
        private class InterstitialWrapper
        {
            /// <summary>
            /// Конструктор.
            /// </summary>
            public InterstitialWrapper(MonoBehaviour coroutineHost, AdColonySettings.Interstitial settings)
            {
                // The host is the outer singleton, so the polling coroutine lives and dies with
                // that object. The settings entry is the object from the asset's list, held by
                // reference.
                CoroutineHost = coroutineHost;
                Settings = settings;
            }

            /// <summary>
            /// Доступна ли.
            /// </summary>
            public bool IsLoaded { get { return AdColony.IsVideoAvailable(Settings.m_zoneId); } }

            private MonoBehaviour CoroutineHost { get; set; }

            private AdColonySettings.Interstitial Settings { get; set; }

            /// <summary>
            /// Non-null exactly while WaitForLoad is running. Load checks it so that only one poll
            /// runs for a zone at a time.
            /// </summary>
            private Coroutine LoadCoroutine { get; set; }

            /// <summary>
            /// Колбеки, ожидающие загрузку.
            /// </summary>
            private Action<bool> OnLoadResult { get; set; }

            /// <summary>
            /// Загрузить.
            /// </summary>
            public void Load(Action<bool> onResult) {
                // Проверка на то, что она загружена.
                if (IsLoaded) {
                    // The zone is already available, so the callback fires at once, synchronously,
                    // and no coroutine or pending state is touched.
                    Log.Info("Полноэкранная реклама с псевдонимом '{0}' загружена.", Settings.m_alias);
                    if (onResult != null) {
                        onResult(true);
                    }
                }
                else {
                    // Only one load runs at a time. A call made while a load is in progress starts
                    // nothing and waits for that load's result.
                    OnLoadResult += onResult;
                    if (LoadCoroutine == null) {
                        LoadCoroutine = CoroutineHost.StartCoroutine(WaitForLoad());
                    }
                }
            }

            /// <summary>
            /// Показать.
            /// </summary>
            public void Show(Action<bool> onResult = null) {
                // Проверка входных данных.
                if (!IsLoaded) {
                    // Show never starts a load. Callers must first see a successful Load or
                    // IsLoaded; otherwise they get false right away.
                    Log.Warning("Полноэкранная реклама с псевдонимом '{0}' не загружена.", Settings.m_alias);
                    if (onResult != null) {
                        onResult(false);
                    }
                    return;
                }

                // Вызов соответствующего метода.
                if (Settings.m_V4VC) {
                    // V4VC zones go through the reward flow, whose outcome arrives later in
                    // OnV4VCResult. Other zones play a plain video ad.
                    AdColony.ShowV4VC(false, Settings.m_zoneId);
                }
                else {
                    AdColony.ShowVideoAd(Settings.m_zoneId);
                }

                // Вызов колбека.
                if (onResult != null) {
                    // True here means only that the SDK was asked to play. The video's end is
                    // reported through the SDK events, which this class only logs or turns into
                    // rewards.
                    onResult(true);
                }
            }

            /// <summary>
            /// Корутина - загрузка полноэкранной рекламы.
            /// </summary>
            private IEnumerator WaitForLoad() {
                // Таймер.
                var startTime = Time.time;

                // Ожидание загрузки или истечения времени ожидания.
                while (Time.time - startTime < 60.0f) {
                    // Availability is polled once per frame rather than taken from
                    // OnAdAvailabilityChange. The wait ends within a frame of the zone becoming
                    // available, or after 60 seconds of Time.time; a wait started at 12.5 gives up
                    // once Time.time reaches 72.5.
                    if (IsLoaded) {
                        Log.Info("Полноэкранная реклама с псевдонимом '{0}' загружена.", Settings.m_alias);
                        // Clearing the handle and the waiting callers first lets a later Load, even
                        // one made from a callback, start a new coroutine.
                        var onLoaded = OnLoadResult;
                        OnLoadResult = null;
                        LoadCoroutine = null;
                        if (onLoaded != null) {
                            onLoaded(true);
                        }
                        yield break;
                    }
                    yield return null;
                }

                // Вызов соответствующего метода.
                Log.Warning("Истекло время ожидания загрузки полноэкранной рекламы с псевдонимом '{0}'.", Settings.m_alias);
                // The timeout path mirrors the success path. Pending callers are detached before
                // they are told false, so one of them may call Load again and start a fresh wait.
                var onResult = OnLoadResult;
                OnLoadResult = null;
                LoadCoroutine = null;
                if (onResult != null) {
                    onResult(false);
                }
            }
        }

        /// <summary>
        /// Hides the singleton's game object from the hierarchy window; there is no other startup
        /// work.
        /// </summary>
        protected override void OnAwaken()
        {
            // Настройка объекта при запуске.
            gameObject.hideFlags = HideFlags.HideInHierarchy;
        }

        /// <summary>
        /// Teardown runs only if Initialize succeeded, since Release would otherwise just log a
        /// warning. Release in turn disconnects, which clears the SDK event handlers this object
        /// set.
        /// </summary>
        protected override void OnDestroyed()
        {
            // Проверка на то что была выполнена инициализация.
            if (IsInitialized)
            {
                Log.Info("Будет выполнено освобождение ресурсов.");
                Release();
            }
        }

        /// <summary>
        /// Being initialized means having settings. Initialize sets them and Release clears them,
        /// so no separate flag has to be kept in sync.
        /// </summary>
        public bool IsInitialized { get { return Settings != null; } }

        /// <summary>
        /// Инициализация.
        /// </summary>
        /// <param name="settings">Настройки.</param>
        /// <param name="onResult">Колбек - результат выполнения.</param>
        public void Initialize(ScriptableObject settings, Action<bool> onResult = null)
        {
            // Проверка входных данных.
            if (settings == null)
            {
                Log.Error("Параметр 'settings' равен 'null'.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }
            // A second Initialize is refused rather than replacing the settings. Call Release
            // first to switch to another asset.
            if (IsInitialized)
            {
                Log.Warning("Инициализация уже была выполнена.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Ссылка на настройки.
            Settings = settings as AdColonySettings;
            // The "as" cast leaves Settings null for a ScriptableObject of another type. A failed
            // cast therefore leaves the wrapper uninitialized, and a later Initialize can still
            // succeed.
            if (Settings == null)
            {
                Log.Error("Не удалось преобразовать параметр 'settings' к требуемому типу.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Вызов колбека.
            if (onResult != null)
            {
                onResult(true);
            }
        }

        /// <summary>
        /// Освобождение ресурсов.
        /// </summary>
        /// <param name="onResult">Колбек - результат выполнения.</param>
        public void Release(Action<bool> onResult = null)
        {
            // Проверка входных данных.
            if (!IsInitialized)
            {
                Log.Warning("Инициализация не была выполнена.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }
            // Disconnecting first removes the SDK event handlers while the settings they were set
            // up for still exist.
            if (IsConnected)
            {
                Log.Info("Будет выполнено отключение.");
                Disconnect();
            }

            // Сброс. The wrappers hold the old settings' zones, so they go too.
            Settings = null;
            InterstitialWrappers.Clear();

            // Вызов колбека.
            if (onResult != null)
            {
                onResult(true);
            }
        }

        /// <summary>
        /// Only Connect sets this and only Disconnect clears it. Every interstitial operation
        /// checks it, and Connect uses it to refuse a second configure call.
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Подключиться.
        /// </summary>
        /// <param name="onResult">Колбек - результат выполнения.</param>
        public void Connect(Action<bool> onResult = null)
        {
            // Проверка входных данных.
            if (!IsInitialized)
            {
                Log.Warning("Инициализация не была выполнена.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }
            if (IsConnected)
            {
                Log.Warning("Подключение уже было выполнено.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }
            // Connection is refused outright when Unity reports no network. Nothing is retried, so
            // the caller must call Connect again later.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Log.Error("Сеть не доступна.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Список всех зон реклами.
            var zones = Settings.m_interstitials.Select(interstitial => interstitial.m_zoneId).ToArray();

            // События.
            AdColony.OnVideoStarted            = new AdColony.VideoStartedDelegate(OnVideoStarted);
            // The handlers are assigned, not added, so they replace whatever these static SDK
            // fields held before. Disconnect sets the same five fields to null.
            AdColony.OnVideoFinished           = new AdColony.VideoFinishedDelegate(OnVideoFinished);
            AdColony.OnVideoFinishedWithInfo   = new AdColony.VideoFinishedWithInfoDelegate(OnVideoFinishedWithInfo);
            AdColony.OnV4VCResult              = new AdColony.V4VCResultDelegate(OnV4VCResult);
            AdColony.OnAdAvailabilityChange    = new AdColony.AdAvailabilityChangeDelegate(OnAdAvailabilityChange);

            // Подключение.
            AdColony.Configure("version:1.0,store:google", Settings.m_appID, zones);

            // Установка флага.
            IsConnected = true;

            // Вызов колбека.
            if (onResult != null)
            {
                onResult(true);
            }
        }

        /// <summary>
        /// Отключиться.
        /// </summary>
        /// <param name="onResult">Колбек - результат выполнения.</param>
        public void Disconnect(Action<bool> onResult = null)
        {
            // Проверка входных данных.
            if (!IsConnected)
            {
                Log.Warning("Подключение не было выполнено.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Снятие флага-.
            IsConnected = false;

            // События.
            AdColony.OnVideoStarted           = null;
            // Clearing these stops SDK callbacks from reaching this object, so V4VC results after
            // Disconnect are not turned into rewards. The SDK itself is not reconfigured here.
            AdColony.OnVideoFinished          = null;
            AdColony.OnVideoFinishedWithInfo  = null;
            AdColony.OnV4VCResult             = null;
            AdColony.OnAdAvailabilityChange   = null;

            // Вызов колбека.
            if (onResult != null)
            {
                onResult(true);
            }
        }

        /// <summary>
        /// Полноэкранная реклама загружена?
        /// </summary>
        public bool IsInterstitialLoaded(string alias) {
            // Проверка входных данных.
            if (alias == null) {
                Log.Error("Параметр 'alias' равен 'null'.");
                return false;
            }
            if (!IsConnected) {
                Log.Error("Подключение не было выполнено.");
                return false;
            }
            // Find returns the first entry with this alias, so with duplicate aliases only the
            // first is ever used. A missing entry is reported before the wrapper lookup.
            var interstitial = Settings.m_interstitials.Find(interstitial_ => interstitial_.m_alias == alias);
            if (interstitial == null) {
                Log.Warning("Настройки полноэкранной рекламы с псевдонимом '{0}' не найдены.", alias);
                return false;
            }

            // Проверка загрузки.
            if (InterstitialWrappers.ContainsKey(alias)) {
                // A wrapper exists only after LoadInterstitial has been called for this alias
                // since the last Release. Before that the answer is false, even if the SDK already
                // has a video for the zone.
                return InterstitialWrappers[alias].IsLoaded;
            }
            return false;
        }

        /// <summary>
        /// Загрузить полноэкранную рекламу.
        /// </summary>
        public void LoadInterstitial(string alias, Action<bool> onResult = null) {
            // Проверка входных данных.
            if (alias == null) {
                Log.Error("Параметр 'alias' равен 'null'.");
                if (onResult != null) {
                    onResult(false);
                }
                return;
            }
            if (!IsConnected) {
                Log.Error("Подключение не было выполнено.");
                if (onResult != null) {
                    onResult(false);
                }
                return;
            }
            // A wrapper is created once per alias and reused until Release. Later changes to that
            // alias's settings entry are seen because the same object is held.
            if (!InterstitialWrappers.ContainsKey(alias)) {
                // Settings are looked up only when the wrapper is created. An unknown alias fails
                // here and creates nothing, so the call can succeed later once the alias is added
                // to the asset.
                var interstitial = Settings.m_interstitials.Find(interstitial_ => interstitial_.m_alias == alias);
                if (interstitial == null) {
                    Log.Warning("Настройки полноэкранной рекламы с псевдонимом '{0}' не найдены.", alias);
                    if (onResult != null) {
                        onResult(false);
                    }
                    return;
                }

                // Создание обертки.
                var wrapper = new InterstitialWrapper(this, interstitial);

                // Добавление в словарь.
                InterstitialWrappers.Add(alias, wrapper);
            }

            // Загрузка.
            InterstitialWrappers[alias].Load(onResult);
        }

        /// <summary>
        /// Показать полноэкранную рекламу.
        /// </summary>
        public void ShowInterstitial(string alias, Action<bool> onResult = null) {
            // Проверка входных данных.
            if (alias == null) {
                Log.Error("Параметр 'alias' равен 'null'.");
                if (onResult != null) {
                    onResult(false);
                }
                return;
            }
            if (!IsConnected) {
                Log.Error("Подключение не было выполнено.");
                if (onResult != null) {
                    onResult(false);
                }
                return;
            }
            // Showing needs a wrapper, that is, a LoadInterstitial call for this alias since the
            // last Release. The wrapper then checks real availability itself.
            if (!InterstitialWrappers.ContainsKey(alias)) {
                Log.Warning("Полноэкранная реклама с псевдонимом '{0}' не загружена.", alias);
                if (onResult != null) {
                    onResult(false);
                }
                return;
            }

            // Показать.
            InterstitialWrappers[alias].Show(onResult);
        }

        /// <summary>
        /// Readable by other code; it is null whenever the wrapper is not initialized.
        /// </summary>
        public AdColonySettings Settings { get; private set; }

        private Dictionary<string, InterstitialWrapper> InterstitialWrappers { get { return m_interstitialWrappers; } }

        private void OnVideoStarted() {
            Log.Info("OnVideoStarted() Callback.");
        }

        private void OnVideoFinished(bool adShown) {
            Log.Info("OnVideoFinished() Callback. adShown: {0}", adShown);
        }

        private void OnVideoFinishedWithInfo(AdColonyAd ad) {
            Log.Info("OnVideoFinishedWithInfo() Callback. adShown: {0}", ad.shown);
        }

        private void OnV4VCResult(bool success, string name, int amount) {
            Log.Info("OnV4VCResult() Callback. success: {0} name: {1} amount: {2}", success, name, amount);
            // Only a successful view with a positive amount is rewarded; a skipped or failed one,
            // or a negative amount, grants nothing.
            if (success && amount > 0) {
                // The amount is positive here, so the cast to uint keeps its value. A reward of
                // 25, for example, raises WebServiceUtils.OnRewardEarned with 25.
                WebServiceUtils.RewardEarned((uint) amount);
            }
        }

        /// <summary>
        /// Availability changes are only logged. The wrappers read load state from
        /// AdColony.IsVideoAvailable instead.
        /// </summary>
        private void OnAdAvailabilityChange(bool available, string zoneID) {
            Log.Info("OnAdAvailabilityChange() Callback. available: {0} zoneID: {1}", available, zoneID);
        }

        /// <summary>
        /// Обертка полноэкранная реклами.
        /// </summary>
        private Dictionary<string, InterstitialWrapper> m_interstitialWrappers = new Dictionary<string, InterstitialWrapper>();
    }
}
