namespace Cyvatix.WebServices
{
    using UnityEngine;

    /// <summary>
    /// Класс содержит настройки для реализации интерфейсов 'IAnalytics', 'IConnection' и 'IInitialization' на основе Flurry SDK.
    /// </summary>
    public class FlurrySettings : ScriptableObject
    {
        #region Поля
        /// <summary>
        /// The key is empty until set on the asset; nothing in the wrapper reads it, since its
        /// methods do nothing.
        /// </summary>
        [UnityEngine.Tooltip("Ключ приложения.")]
        [UnityEngine.SerializeField]
        public string m_appKey = string.Empty;
        #endregion
    } // Class
} // Namespace
