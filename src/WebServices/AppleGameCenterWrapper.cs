using System;
using Cyvatix.Core;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Cyvatix.WebServices
{
    /// <summary>
    /// Обертка сервиса 'Apple GameCenter'.
    /// </summary>
    public class AppleGameCenterWrapper : SingletonGlobal<AppleGameCenterWrapper>
                                        , IAchievements, IAuthenticate, IConnection, IInitialization, ILeaderboards
    {
        /// <summary>
        /// Настройки.
        /// </summary>
        public AppleGameCenterSettings Settings { get; private set; }

        /// <summary>
        /// Keeps the singleton's object out of the scene hierarchy window.
        /// </summary>
        protected override void OnAwaken()
        {
            gameObject.hideFlags = HideFlags.HideInHierarchy;
        }

        /// <summary>
        /// Release runs only when settings were set.
        /// </summary>
        protected override void OnDestroyed()
        {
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
                // True only while Settings is set.
                return (Settings != null);
            }
        }

        /// <summary>
        /// Выполнить инициализацию обертки сервиса.
        /// </summary>
        public void Initialize(UnityEngine.ScriptableObject settings, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Выполнить освобождение ресурсов обертки сервиса.
        /// </summary>
        public void Release(Action<bool> onResult = null)
        {
        }

        #endregion

        #region IConnection

        /// <summary>
        /// Выполнено ли подключение к сервису (true - да, false - нет)?
        /// </summary>
        public bool IsConnected
        {
            // Whether this wrapper connected, not whether Unity's Social.Active is set: the engine
            // always has a default platform there.
            get;
            private set;
        }

        /// <summary>
        /// Подключиться к сервису.
        /// </summary>
        public void Connect(Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Отключиться от сервиса.
        /// </summary>
        public void Disconnect(Action<bool> onResult = null)
        {
        }

        #endregion

        #region IAuthenticate

        /// <summary>
        /// Выполнен ли вход пользователя (true - да, false - нет)?
        /// </summary>
        public bool IsAuthenticated { get; private set; }

        /// <summary>
        /// Получить имя пользователя.
        /// </summary>
        public string UserName
        {
            get
            {
                // The user name is read from Social.localUser only after sign-in; before that it
                // is an empty string, never null.
                return (IsAuthenticated ? Social.localUser.userName : string.Empty);
            }
        }

        /// <summary>
        /// Зарегистрировать пользователя с заданным именем.
        /// </summary>
        public void SignUp(string userName, string password, Action<bool> onResult = null)
        {
            // Sign-up always reports false; there is no account creation here.
            Log.Warning("Метод не поддерживается.");
            if (onResult != null) onResult(false);
        }

        /// <summary>
        ///  Выполнить вход пользователя с заданным именем и паролем.
        /// </summary>
        public void SignIn(string userName, string password, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Выполнить выход пользователя.
        /// </summary>
        public void SignOut(Action<bool> onResult = null)
        {
        }

        #endregion

        #region IAchievements

        /// <summary>
        /// Заблокировать достижение с заданным псевдонимом.
        /// </summary>
        public void LockAchievement(string alias, Action<bool> onResult = null)
        {
            // Locking an achievement always reports false.
            Log.Warning("Метод не поддерживается.");
            if (onResult != null) onResult(false);
        }

        /// <summary>
        /// Разблокировать достижение с заданным псевдонимом.
        /// </summary>
        public void UnlockAchievement(string alias, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Обновить процесс достижения с заданным псевдонимом.
        /// </summary>
        public void UpdateAchievementProgress(string alias, float progress, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Выполнить отображение списка достижений.
        /// </summary>
        public void ShowAchievements(Action<bool> onResult = null)
        {
        }

        #endregion

        #region ILeaderboards

        /// <summary>
        /// Отправить результат в таблицу с заданным псевдонимом.
        /// </summary>
        public void ReportLeaderboardPoints(string alias, uint points, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Выполнить отображение таблицы с заданным псевдонимом.
        /// </summary>
        public void ShowLeaderboard(string alias, Action<bool> onResult = null)
        {
        }

        #endregion
    }
}
