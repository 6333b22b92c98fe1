using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.WebServices
{
    /// <summary>
    /// Обертка-заглушка для всех сервисов.
    /// </summary>
    public class DummyWrapper : IAchievements
                              , IAnalytics
                              , IAuthenticate
                              , IBanners
                              , IConnection
                              , IDatabase
                              , IInitialization
                              , IInterstitials
                              , ILeaderboards
                              , IOfferwall
                              , IPurchase
    {
        /// <summary>
        /// One shared instance, created when the class is first used. Every method here does
        /// nothing and never calls onResult, so callers waiting for a callback will not get one.
        /// </summary>
        private static DummyWrapper m_instance = new DummyWrapper();

        #region IAchievements

        /// <summary>
        /// Заблокировать достижение с заданным псевдонимом.
        /// </summary>
        public void LockAchievement(string alias, Action<bool> onResult = null)
        {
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

        #region IAnalytics

        /// <summary>
        /// Отправить событие с заданной категорией и действием.
        /// </summary>
        public void LogEvent(string category, string action, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Отправить событие с заданными категорией, действием и параметрами.
        /// </summary>
        public void LogEvent(string category, string action, Dictionary<string, string> parameters, Action<bool> onResult = null)
        {
        }

        #endregion

        #region IAuthenticate

        /// <summary>
        /// Выполнен ли вход пользователя (true - да, false - нет)?
        /// </summary>
        public bool IsAuthenticated { get { return true; } }

        /// <summary>
        /// Получить имя пользователя.
        /// </summary>
        public string UserName { get { return "DummyUser"; } }

        /// <summary>
        /// Зарегистрировать пользователя с заданным именем.
        /// </summary>
        public void SignUp(string userName, string password, Action<bool> onResult = null)
        {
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

        #region IBanners

        /// <summary>
        /// Показывается ли баннер с заданным псевдонимом?
        /// </summary>
        public bool IsBannerShowed(string alias)
        {
            // Always reports the banner as showing, whatever the alias, even null.
            return true;
        }

        /// <summary>
        /// Показать баннер с заданным псевдонимом.
        /// </summary>
        public void ShowBanner(string alias, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Скрыть баннер с заданным псевдонимом.
        /// </summary>
        public void HideBanner(string alias, Action<bool> onResult = null)
        {
        }

        #endregion

        #region IConnection

        /// <summary>
        /// Выполнено ли подключение к сервису (true - да, false - нет)?
        /// </summary>
        public bool IsConnected { get { return true; } }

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

        #region IDatabase

        /// <summary>
        /// Добавить объекты с заданными данными в коллекцию сервиса.
        /// </summary>
        public void InsertRows(object requestData, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Изменить объекты с заданными данными в коллекции сервиса.
        /// </summary>
        public void UpdateRows(object requestData, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Удалить объекты с заданными данными в коллекции сервиса.
        /// </summary>
        public void DeleteRows(object requestData, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Получить объекты с заданными данными в коллекции сервиса.
        /// </summary>
        public void SelectRows(object requestData, Action<bool, object> onResult = null)
        {
        }

        #endregion

        #region IInitialization

        /// <summary>
        /// Инициализирована ли обертка сервиса (true - да, false - нет)?
        /// </summary>
        public bool IsInitialized { get { return true; } }

        /// <summary>
        /// Выполнить инициализацию обертки сервиса.
        /// </summary>
        public void Initialize(ScriptableObject settings, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Выполнить освобождение ресурсов обертки сервиса.
        /// </summary>
        public void Release(Action<bool> onResult = null)
        {
        }

        #endregion

        #region IInterstitials

        /// <summary>
        ///  Была ли загружена полноэкранная реклама с заданным псевдонимом?
        /// </summary>
        public bool IsInterstitialLoaded(string alias)
        {
            // Always reports the ad as loaded, whatever the alias, even null.
            return true;
        }

        /// <summary>
        /// Загрузить полноэкранную рекламу с заданным псевдонимом.
        /// </summary>
        public void LoadInterstitial(string alias, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Показать полноэкранную рекламу с заданным псевдонимом.
        /// </summary>
        public void ShowInterstitial(string alias, Action<bool> onResult = null)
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

        #region IOfferwall

        /// <summary>
        /// Выполнить отображение предложений.
        /// </summary>
        public void ShowOfferwall(Action<bool> onResult = null)
        {
        }

        #endregion

        #region IPurchase

        /// <summary>
        /// Запросить продукты.
        /// </summary>
        public void RequestProducts(Action<bool, HashSet<string>> onResult = null)
        {
        }

        /// <summary>
        /// Совершить покупку продукта с заданным псевдонимом.
        /// </summary>
        public void PurchaseProduct(string alias, Action<bool> onResult = null)
        {
        }

        /// <summary>
        /// Восстановление покупок продуктов.
        /// </summary>
        public void RestorePurchases(Action<bool, HashSet<string>> onResult = null)
        {
        }

        #endregion

        /// <summary>
        /// Экземпляр обертки сервиса.
        /// </summary>
        public static DummyWrapper Instance { get { return m_instance; } }
    }
}
