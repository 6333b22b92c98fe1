/*
 * Adapts the Play Games plugin to the project's achievement, authentication, connection,
 * initialization and leaderboard interfaces as a process-wide singleton. Calls have to go in
 * order. Initialize stores the settings asset, Connect activates PlayGamesPlatform as
 * Social.Active and SignIn authenticates. Only then do achievement and leaderboard calls reach the
 * plugin; each step checks the previous one and otherwise reports false through onResult.
 * Achievements and leaderboards are named by aliases, which the key/value lists in Settings map to
 * plugin IDs. Teardown runs in reverse: Release disconnects, and Disconnect signs out before
 * clearing Social.Active.
 */
namespace Cyvatix.WebServices
{
    using Cyvatix.Core;

    using GooglePlayGames;
    using GooglePlayGames.BasicApi;
    using System;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;

    /// <summary>
    /// Класс представляет глобальную обертку для реализации интерфейсов 'IAchievements', 'IAuthenticate', 'IConnection', 'IInitialization' и 'ILeaderboards' на основе Google Play Games SDK.
    /// Для использования необходимо установить "GooglePlayGames.unitypackage".
    /// Ссылка для скачивания: https://github.com/playgameservices/play-games-plugin-for-unity.
    /// </summary>
    public class GooglePlayGamesWrapper : SingletonGlobal<GooglePlayGamesWrapper>, IAchievements, IAuthenticate, IConnection, IInitialization, ILeaderboards
    {
        #region Свойства
        /// <summary>
        /// True while Play Games is the active social platform, not the engine's default one.
        /// Disconnect clears it by nulling Social.Active, which falls back to the default.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return Social.Active is PlayGamesPlatform;
            }
        }
        /// <summary>
        /// Read from the plugin directly on each access, independent of IsConnected and
        /// IsInitialized.
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                return PlayGamesPlatform.Instance.IsAuthenticated();
            }
        }

        /// <summary>
        /// Not cached; each read asks the plugin.
        /// </summary>
        public string UserName
        {
            get
            {
                return PlayGamesPlatform.Instance.GetUserDisplayName();
            }
        }

        public GooglePlayGamesSettings Settings
        {
            get;
            private set;
        }

        /// <summary>
        /// Settings doubles as the initialization flag: Initialize sets it and Release clears it.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return Settings != null;
            }
        }
        #endregion

        #region Скрытые методы
        #region Методы Unity
        protected override void OnAwaken()
        {
            // Keeps the singleton's object out of the Hierarchy window.
            gameObject.hideFlags = HideFlags.HideInHierarchy;
        }

        protected override void OnDestroyed()
        {
            // Destroying the singleton while initialized runs the full teardown: disconnect,
            // sign-out if authenticated, and clearing Settings.
            if (IsInitialized == true)
            {
                Log.Info("Будет выполнено освобождение ресурсов.");
                Release();
            }
        }
        #endregion
        #endregion

        #region Открытые методы
        #region IInitialization Members
        public void Initialize(ScriptableObject settings, Action<bool> onResult = null)
        {
            // Every failure path below logs, reports false synchronously and returns without a
            // usable Settings.
            if (settings == null)
            {
                Log.Error("Параметр 'settings' равен 'null'.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // A second call is refused rather than swapping assets; Release has to run first
            // before different settings can be loaded.
            if (IsInitialized == true)
            {
                Log.Warning("Инициализация уже была выполнена.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // The cast yields null for an asset of another type, so a failed cast leaves the
            // wrapper uninitialized, which the next check reports.
            Settings = settings as GooglePlayGamesSettings;
            if (Settings == null)
            {
                Log.Error("Не удалось преобразовать параметр 'settings' к требуемому типу.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            if (onResult != null)
            {
                onResult(true);
            }
            return;
        }

        public void Release(Action<bool> onResult = null)
        {
            if (IsInitialized == false)
            {
                Log.Warning("Инициализация не была выполнена.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Disconnect is called without a callback, and it also signs out when authenticated,
            // so releasing ends the session too.
            if (IsConnected == true)
            {
                Log.Info("Будет выполнено отключение.");
                Disconnect();
            }

            // Cleared last, after disconnecting, so IsInitialized turns false only when the
            // platform is already released.
            Settings = null;

            if (onResult != null)
            {
                onResult(true);
            }
            return;
        }
        #endregion

        #region IConnection Members
        public void Connect(Action<bool> onResult = null)
        {
            if (IsInitialized == false)
            {
                Log.Error("Инициализация не была выполнена.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Any PlayGamesPlatform in Social.Active counts as connected, even one activated by
            // other code, and is reported as false.
            if (IsConnected == true)
            {
                Log.Warning("Подключение уже было выполнено.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Activate installs PlayGamesPlatform as Social.Active, which is exactly what
            // IsConnected tests.
            PlayGamesPlatform.Activate();
            // The loaded achievements are only logged. onResult below reports true without waiting
            // for this load.
            PlayGamesPlatform.Instance.LoadAchievements((achievements) =>
            {
                Log.Info("LoadAchievements Callback.");
            });

            if (onResult != null)
            {
                onResult(true);
            }
            return;
        }

        public void Disconnect(Action<bool> onResult = null)
        {
            if (IsConnected == false)
            {
                Log.Warning("Подключение не было выполнено.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Sign-out comes before Social.Active is cleared, and it runs only when the plugin
            // reports a signed-in user.
            if (IsAuthenticated == true)
            {
                Log.Info("Будет выполнен выход.");
                SignOut();
            }
            Social.Active = null;

            if (onResult != null)
            {
                onResult(true);
            }
            return;
        }
        #endregion

        #region IAuthenticate Members
        /// <summary>
        /// Not supported: logs a warning and reports false synchronously.
        /// </summary>
        public void SignUp(string userName, string password, Action<bool> onResult = null)
        {
            Log.Warning("Метод не поддерживается.");
            if (onResult != null)
            {
                onResult(false);
            }
            return;
        }

        /// <summary>
        /// userName and password are ignored, and the plugin's own sign-in flow supplies the
        /// account; the controller relies on this by passing nulls.
        /// </summary>
        public void SignIn(string userName, string password, Action<bool> onResult = null)
        {
            if (IsConnected == false)
            {
                Log.Error("Подключение не было выполнено.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            if (IsAuthenticated == true)
            {
                Log.Warning("Вход уже был выполнен.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Unlike most methods here, onResult arrives asynchronously with the plugin's success
            // flag, and only from this callback.
            PlayGamesPlatform.Instance.Authenticate((result) =>
            {
                Log.Info("Authenticate Callback. result = {0}", result);
                if (onResult != null)
                {
                    onResult(result);
                }
            });
        }

        public void SignOut(Action<bool> onResult = null)
        {
            if (IsAuthenticated == false)
            {
                Log.Error("Вход не был выполнен.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Synchronous: true is reported as soon as this call returns.
            PlayGamesPlatform.Instance.SignOut();

            if (onResult != null)
            {
                onResult(true);
            }
            return;
        }
        #endregion

        #region IAchievements Members
        /// <summary>
        /// Not supported: nothing is forwarded to the plugin, and the result is always false.
        /// </summary>
        public void LockAchievement(string alias, Action<bool> onResult = null)
        {
            Log.Warning("Метод не поддерживается.");
            if (onResult != null)
            {
                onResult(false);
            }
            return;
        }

        public void UnlockAchievement(string alias, Action<bool> onResult = null)
        {
            // Checked here as well as in UpdateAchievementProgress, so an unauthenticated call
            // logs once and returns before delegating.
            if (IsAuthenticated == false)
            {
                Log.Error("Вход не был выполнен.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Unlocking is expressed as 100 percent progress, the top of the range
            // UpdateAchievementProgress accepts.
            UpdateAchievementProgress(alias, 100.0f, (result) =>
            {
                if (onResult != null)
                {
                    onResult(result);
                }
            });
        }

        public void UpdateAchievementProgress(string alias, float progress, Action<bool> onResult = null)
        {
            if (alias == null)
            {
                Log.Error("Параметр 'alias' равен 'null'.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Both ends are accepted: 0.0f and 100.0f pass, while -0.5f and 100.1f are rejected.
            if (progress < 0.0f || progress > 100.0f)
            {
                Log.Error("Значение параметра 'progress' должно быть в диапазоне (0.0f; 100.0f).");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            if (IsAuthenticated == false)
            {
                Log.Error("Вход не был выполнен.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }


            // Exact, case-sensitive match on the key; List.Find returns the first hit, so with
            // duplicate keys later entries are never used.
            GooglePlayGamesSettings.KeyValue keyValue = Settings.m_achievementAliases.Find((x) =>
            {
                return x.m_key == alias;
            });

            if (keyValue == null)
            {
                Log.Error("Настройки достижения с псевдонимом '{0}' не найдены.", alias);
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // The mapped value is passed to the plugin as the achievement ID, and onResult
            // receives the plugin's asynchronous success flag.
            PlayGamesPlatform.Instance.ReportProgress(keyValue.m_value, progress, (result) =>
            {
                Log.Info("ReportProgress Callback. result = {0}", result);
                if (onResult != null)
                {
                    onResult(result);
                }
            });
        }

        public void ShowAchievements(Action<bool> onResult = null)
        {
            if (IsAuthenticated == false)
            {
                Log.Error("Вход не был выполнен.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // true is reported once the UI call returns, not when the user closes it.
            PlayGamesPlatform.Instance.ShowAchievementsUI();

            if (onResult != null)
            {
                onResult(true);
            }
            return;
        }
        #endregion

        #region ILeaderboards Members
        /// <summary>
        /// points is unsigned, so a negative score cannot be reported.
        /// </summary>
        public void ReportLeaderboardPoints(string alias, uint points, Action<bool> onResult = null)
        {
            if (alias == null)
            {
                Log.Error("Параметр 'alias' равен 'null'.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            if (IsAuthenticated == false)
            {
                Log.Error("Вход не был выполнен.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Leaderboard aliases live in their own list, separate from achievements, with the
            // same first-exact-match lookup.
            GooglePlayGamesSettings.KeyValue keyValue = Settings.m_leaderboardAliases.Find((x) =>
            {
                return x.m_key == alias;
            });

            if (keyValue == null)
            {
                Log.Error("Настройки таблицы лидеров с псевдонимом '{0}' не найдены.", alias);
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // The score goes to the mapped leaderboard ID, and the result comes back
            // asynchronously from the plugin.
            PlayGamesPlatform.Instance.ReportScore(points, keyValue.m_value, (result) =>
            {
                Log.Info("ReportScore Callback. result = {0}", result);
                if (onResult != null)
                {
                    onResult(result);
                }
            });
        }

        public void ShowLeaderboard(string alias, Action<bool> onResult = null)
        {
            if (alias == null)
            {
                Log.Error("Параметр 'alias' равен 'null'.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            if (IsAuthenticated == false)
            {
                Log.Error("Вход не был выполнен.");
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }


            // Same lookup as ReportLeaderboardPoints; an unknown alias fails before any UI opens.
            GooglePlayGamesSettings.KeyValue keyValue = Settings.m_leaderboardAliases.Find((x) =>
            {
                return x.m_key == alias;
            });

            if (keyValue == null)
            {
                Log.Error("Настройки таблицы лидеров с псевдонимом '{0}' не найдены.", alias);
                if (onResult != null)
                {
                    onResult(false);
                }
                return;
            }

            // Opens the board for the mapped ID; success is reported as soon as this returns.
            PlayGamesPlatform.Instance.ShowLeaderboardUI(keyValue.m_value);

            if (onResult != null)
            {
                onResult(true);
            }
            return;
        }
        #endregion
        #endregion
    } // Class
} // Namespace
