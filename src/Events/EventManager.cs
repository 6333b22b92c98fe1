/*
 * Runs named events from an EventSettings asset as chains of advertising and analytics actions.
 * EventManager holds the settings, finds events by name and creates one EventController per
 * started event, stored in a dictionary keyed by the event object. The controller walks the
 * event's action list in order: each action handler calls OnEndAction when it is done, which
 * either starts the next action or reports true after the last one. Initialize must succeed before
 * StartEvent or IsEventStarted can do anything. When an asynchronous provider call fails, its
 * wrapper type moves to the end of the action's list, so a later run tries the next provider
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyvatix.Core;
using Cyvatix.WebServices;

namespace Cyvatix.Events
{
    /// <summary>
    /// Класс, позволяет выполнять обработку событий.
    /// </summary>
    public class EventManager : SingletonGlobal<EventManager>
    {
        /// <summary>
        /// Drives one event's action chain. It keeps no position counter, so each time an action
        /// ends it finds its progress from that action's index in the event's list.
        /// </summary>
        private class EventController
        {
            #region Variables

            /// <summary>
            /// Backing field for OnResult. After Start it is never null, because the setter
            /// replaces null with an empty lambda.
            /// </summary>
            private System.Action<bool> m_onResult;

            #endregion

            #region Constructors

            public EventController(EventSettings.Event e)
            {
                Event = e;
            }

            #endregion

            #region Properties

            private EventSettings.Event Event
            {
                get;
                set;
            }

            /// <summary>
            /// Assigning null stores a lambda that ignores its argument. This lets Start and
            /// OnEndAction invoke the callback without null checks.
            /// </summary>
            private System.Action<bool> OnResult
            {
                get
                {
                    return m_onResult;
                }
                set
                {
                    m_onResult = (value == null ? (result) => {} : value);
                }
            }

            #endregion

            #region Public methods

            /// <summary>
            /// An event with no actions reports false at once. A chain that reaches its last action
            /// reports true whether or not single actions failed, because failures only log or
            /// reorder wrappers.
            /// </summary>
            public void Start(System.Action<bool> onResult)
            {
                OnResult = onResult;
                if (Event.Actions.Count == 0)
                {
                    Log.Warning("Событие '{0}' не содержит действий.", Event.Name);
                    OnResult.Invoke(false);
                    return;
                }

                EventSettings.Action action = Event.Actions[0];
                OnStartAction(action);
            }

            #endregion

            #region Private methods

            /// <summary>
            /// Dispatches on the exact, case-sensitive action name. Every handler uses only
            /// WrapperTypes[0], so an action with an empty wrapper list is logged and passed
            /// straight to OnEndAction, and the chain goes on; so is an action of an unknown name.
            /// </summary>
            private void OnStartAction(EventSettings.Action action)
            {
                if (action.WrapperTypes.Count == 0)
                {
                    Log.Error("В действии '{0}' события '{1}' список типов врапперов пуст.", action.Name, Event.Name);
                    OnEndAction(action);
                    return;
                }

                switch (action.Name)
                {
                    case "ShowBanner":
                        OnStartShowBannerAction(action);
                        break;
                    case "HideBanner":
                        OnStartHideBannerAction(action);
                        break;
                    case "LoadInterstitial":
                        OnStartLoadInterstitialAction(action);
                        break;
                    case "ShowInterstitial":
                        OnStartShowInterstitialAction(action);
                        break;
                    case "ShowOfferWall":
                        OnStartShowOfferWallAction(action);
                        break;
                    case "LogEvent":
                        OnStartLogEventAction(action);
                        break;
                    default:
                        Log.Error("Действие '{0}' события '{1}' неизвестно.", action.Name, Event.Name);
                        OnEndAction(action);
                        break;
                }
            }

            /// <summary>
            /// Finds the finished action's position, then either reports success after the last
            /// action or starts the next one. Synchronous handlers call back into this method
            /// directly, so banner and show actions run as nested calls inside the one StartEvent
            /// call, while asynchronous ones continue from the provider's callback. Example: with
            /// actions [ShowBanner, LoadInterstitial, LogEvent], ending index 0 starts
            /// LoadInterstitial and ending index 2 calls OnResult(true).
            /// </summary>
            private void OnEndAction(EventSettings.Action action)
            {
                var index = Event.Actions.IndexOf(action);
                if (index == Event.Actions.Count - 1)
                {
                    OnResult(true);
                    return;
                }

                var nextAction = Event.Actions[index + 1];
                OnStartAction(nextAction);
            }

            #region Start action

            /// <summary>
            /// Shows the banner named by the 'alias' parameter through the first wrapper type, but
            /// only if it is not already showing. It then continues at once, without waiting for
            /// the provider. A missing alias is logged and the action is skipped.
            /// </summary>
            private void OnStartShowBannerAction(EventSettings.Action action)
            {
                EventSettings.Parameter parameter = action.FindParameter("alias");
                if (parameter == null)
                {
                    Log.Error("В действии '{0}' события '{1}' не задан параметр 'alias'.", action.Name, Event.Name);
                    OnEndAction(action);
                    return;
                }

                WrapperType wrapperType = action.WrapperTypes[0];
                if (!WebServiceUtils.Banners(wrapperType).IsBannerShowed(parameter.Value))
                {
                    WebServiceUtils.Banners(wrapperType).ShowBanner(parameter.Value, null);
                }
                OnEndAction(action);
            }

            /// <summary>
            /// Mirrors the show action: hides the aliased banner only if it is showing, then
            /// continues without waiting.
            /// </summary>
            private void OnStartHideBannerAction(EventSettings.Action action)
            {
                EventSettings.Parameter parameter = action.FindParameter("alias");
                if (parameter == null)
                {
                    Log.Error("В действии '{0}' события '{1}' не задан параметр 'alias'.", action.Name, Event.Name);
                    OnEndAction(action);
                    return;
                }

                WrapperType wrapperType = action.WrapperTypes[0];
                if (WebServiceUtils.Banners(wrapperType).IsBannerShowed(parameter.Value))
                {
                    WebServiceUtils.Banners(wrapperType).HideBanner(parameter.Value, null);
                }
                OnEndAction(action);
            }

            /// <summary>
            /// Loads the aliased interstitial through the first wrapper type and waits for the
            /// provider's callback before continuing. An interstitial that is already loaded skips
            /// the load. On failure the wrapper is rotated to the back, so [A, B, C] becomes [B, C,
            /// A] and the next run of this event loads through B; the chain itself still continues.
            /// </summary>
            private void OnStartLoadInterstitialAction(EventSettings.Action action)
            {
                EventSettings.Parameter parameter = action.FindParameter("alias");
                if (parameter == null)
                {
                    Log.Error("В действии '{0}' события '{1}' не задан параметр 'alias'.", action.Name, Event.Name);
                    OnEndAction(action);
                    return;
                }

                WrapperType wrapperType = action.WrapperTypes[0];
                if (WebServiceUtils.Interstitials(wrapperType).IsInterstitialLoaded(parameter.Value))
                {
                    OnEndAction(action);
                    return;
                }
                WebServiceUtils.Interstitials(wrapperType).LoadInterstitial(parameter.Value, (result) =>
                {
                    if (!result)
                    {
                        // Remove then Add moves the failed wrapper type from the front to the end.
                        // The list belongs to the settings object, so every later run of this
                        // event sees the new order.
                        action.WrapperTypes.Remove(wrapperType);
                        action.WrapperTypes.Add(wrapperType);
                    }

                    OnEndAction(action);
                });
            }

            /// <summary>
            /// Shows the aliased interstitial only if it is already loaded, then continues without
            /// waiting. No wrapper is rotated here, so this action relies on an earlier load, such
            /// as a LoadInterstitial action.
            /// </summary>
            private void OnStartShowInterstitialAction(EventSettings.Action action)
            {
                EventSettings.Parameter parameter = action.FindParameter("alias");
                if (parameter == null)
                {
                    Log.Error("В действии '{0}' события '{1}' не задан параметр 'alias'.", action.Name, Event.Name);
                    OnEndAction(action);
                    return;
                }

                WrapperType wrapperType = action.WrapperTypes[0];
                if (WebServiceUtils.Interstitials(wrapperType).IsInterstitialLoaded(parameter.Value))
                {
                    WebServiceUtils.Interstitials(wrapperType).ShowInterstitial(parameter.Value, null);
                }
                OnEndAction(action);
            }

            /// <summary>
            /// Needs no parameters. It waits for the offerwall callback and rotates the wrapper on
            /// failure, in the same way as the interstitial load.
            /// </summary>
            private void OnStartShowOfferWallAction(EventSettings.Action action)
            {
                WrapperType wrapperType = action.WrapperTypes[0];
                WebServiceUtils.Offerwall(wrapperType).ShowOfferwall((result) =>
                {
                    if (!result)
                    {
                        action.WrapperTypes.Remove(wrapperType);
                        action.WrapperTypes.Add(wrapperType);
                    }

                    OnEndAction(action);
                });
            }

            /// <summary>
            /// Logs an analytics event using the values of the 'category' and 'action' parameters.
            /// Both must be present or the action is skipped, and a failed log rotates the wrapper
            /// as above.
            /// </summary>
            private void OnStartLogEventAction(EventSettings.Action action)
            {
                EventSettings.Parameter categoryParameter = action.FindParameter("category");
                if (categoryParameter == null)
                {
                    Log.Error("В действии '{0}' события '{1}' не задан параметр 'category'.", action.Name, Event.Name);
                    OnEndAction(action);
                    return;
                }

                EventSettings.Parameter actionParameter = action.FindParameter("action");
                if (actionParameter == null)
                {
                    Log.Error("В действии '{0}' события '{1}' не задан параметр 'action'.", action.Name, Event.Name);
                    OnEndAction(action);
                    return;
                }

                WrapperType wrapperType = action.WrapperTypes[0];
                WebServiceUtils.Analytics(wrapperType).LogEvent(categoryParameter.Value, actionParameter.Value, (result) =>
                {
                    if (!result)
                    {
                        action.WrapperTypes.Remove(wrapperType);
                        action.WrapperTypes.Add(wrapperType);
                    }

                    OnEndAction(action);
                });
            }

            #endregion

            #endregion
        }

        #region Variables

        /// <summary>
        /// Serialized, so the settings can be assigned in the inspector. IsInitialized only checks
        /// this field for null, so an asset assigned there counts as initialized and Initialize
        /// will then refuse.
        /// </summary>
        [SerializeField]
        private EventSettings m_settings;

        /// <summary>
        /// Controllers of started events, keyed by the Event object from the settings. Event does
        /// not override equality, so keys match by reference, not by name.
        /// </summary>
        private Dictionary<EventSettings.Event, EventController> m_activeEvents = new Dictionary<EventSettings.Event, EventController>();

        #endregion

        #region Properties

        /// <summary>
        /// Флаг указывает выполнялась ли инициализация.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                // Initialization means nothing more than holding a settings object; Release sets
                // it back to null.
                return m_settings != null;
            }
        }

        /// <summary>
        /// Флаг указывает выполняется ли процесс загрузки настроек.
        /// </summary>
        public bool IsSettingsLoading
        {
            get;
            private set;
        }

        /// <summary>
        /// Настройки.
        /// </summary>
        public EventSettings Settings
        {
            get
            {
                return m_settings;
            }
            set
            {
                m_settings = value;
            }
        }

        private Dictionary<EventSettings.Event, EventController> ActiveEvents
        {
            get
            {
                return m_activeEvents;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Выполняет инициализацию.
        /// </summary>
        public void Initialize(EventSettings settings, System.Action<bool> onResult = null)
        {
            if (settings == null)
            {
                Log.Error("Параметр '{0}' содержит некорректное значение.", "settings");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Settings are never replaced in place; call Release first to switch to another asset.
            if (IsInitialized)
            {
                Log.Warning("Инициализация уже была выполнена.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            Log.Info("Выполнение инициализации.");
            Settings = settings;
            Log.Info("Инициализация выполнена.");

            if (onResult != null)
            {
                onResult(true);
            }
        }

        /// <summary>
        /// Выполняет инициализацию.
        /// </summary>
        public void Initialize(string fileName, System.Action<bool> onResult = null)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                Log.Error("Параметр '{0}' содержит некорректное значение.", "fileName");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            if (IsInitialized)
            {
                Log.Warning("Инициализация уже была выполнена.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            Log.Info("Выполнение инициализации.");
            // Resources.Load returns null when no asset exists at that path under a Resources
            // folder, and the as cast gives null for an asset of another type. In either case
            // Settings stays null and the manager stays uninitialized.
            Settings = Resources.Load(fileName) as EventSettings;
            if (Settings == null)
            {
                Log.Error("Не удалось преобразовать параметр '{0}' к требуемому типу.", "settings");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }
            Log.Info("Инициализация выполнена.");

            if (onResult != null)
            {
                onResult(true);
            }
        }

        /// <summary>
        /// Освобождает ресурсы компонента.
        /// </summary>
        public void Release(System.Action<bool> onResult = null)
        {
            if (!IsInitialized)
            {
                Log.Warning("Инициализация не была выполнена.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            Log.Info("Выполнение освобождения ресурсов.");
            // Only drops the settings reference; controllers already in ActiveEvents are left as
            // they are.
            Settings = null;
            Log.Info("Освобождение ресурсов выполнено.");

            if (onResult != null)
            {
                onResult(true);
            }
        }

        /// <summary>
        /// Выполняет загрузку и установку настроек.
        /// </summary>
        public void LoadSettingsFromDatabase(WrapperType wrapperType, bool overrideEvents, System.Action<bool> onResult = null)
        {
            // The checks run in this order: initialization, a load already in progress, then the
            // wrapper type, where only PARSE passes.
            if (!IsInitialized)
            {
                Log.Error("Инициализация не была выполнена.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            if (IsSettingsLoading)
            {
                Log.Warning("Загрузка настроек уже начата.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            if (wrapperType != WrapperType.PARSE)
            {
                Log.Error("Параметр 'wrapperType' содержит некорректное значение.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }
        }

        /// <summary>
        /// Возвращает true, если событие запущено, иначе - false.
        /// </summary>
        public bool IsEventStarted(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                Log.Error("Значение параметра 'eventName' содержит ошибку.");
                return false;
            }

            if (!IsInitialized)
            {
                Log.Error("Инициализация не была выполнена.");
                return false;
            }

            // FindEvent compares names exactly and returns the first match, or null when there is
            // none.
            EventSettings.Event e = Settings.FindEvent(eventName);
            if (e == null)
            {
                Log.Error("Событие '{0}' не найдено.", eventName);
                return false;
            }

            return ActiveEvents.ContainsKey(e);
        }

        public void StartEvent(string eventName, System.Action<bool> onResult = null)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                Log.Error("Значение параметра 'eventName' содержит ошибку.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            if (!IsInitialized)
            {
                Log.Error("Инициализация не была выполнена.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            EventSettings.Event e = Settings.FindEvent(eventName);
            if (e == null)
            {
                Log.Error("Событие '{0}' не найдено.", eventName);
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }
            // An event whose controller is in ActiveEvents cannot be started again. The second
            // caller gets false and the running chain is left undisturbed.
            if (ActiveEvents.ContainsKey(e))
            {
                Log.Warning("Событие '{0}' уже запущено.", e.Name);
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            Log.Info("Выполнение запуска события '{0}'.", e.Name);
            // The controller is stored before Start, so IsEventStarted already reports true while
            // the chain runs, including during nested synchronous actions; it is dropped when the
            // chain ends, so that the event can run again.
            ActiveEvents[e] = new EventController(e);
            ActiveEvents[e].Start((result) => { ActiveEvents.Remove(e); if (onResult != null) onResult(result); });
        }

        #endregion
    }
}
