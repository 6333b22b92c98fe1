namespace Cyvatix.WebServices
{
    using UnityEngine;

    /// <summary>
    /// Класс содержит настройки для реализации интерфейсов 'IAnalytics', 'IConnection' и 'IInitialization' на основе Google Analytics SDK.
    /// </summary>
    public class GoogleAnalyticsSettings : ScriptableObject
    {
        #region Поля
        /// <summary>
        /// Empty by default. Nothing here reads these fields, so an empty value raises no error.
        /// </summary>
        [UnityEngine.Tooltip("Код отслеживания.")]
        [UnityEngine.SerializeField]
        public string m_trackingCode = string.Empty;

        [UnityEngine.Tooltip("Имя приложения.")]
        [UnityEngine.SerializeField]
        public string m_appName = string.Empty;

        [UnityEngine.Tooltip("Идентификатор приложения.")]
        [UnityEngine.SerializeField]
        public string m_bundleIdentifier = string.Empty;

        [UnityEngine.Tooltip("Версия бандла.")]
        [UnityEngine.SerializeField]
        public string m_bundleVersion = string.Empty;
        #endregion
    } // Class
} // Namespace
