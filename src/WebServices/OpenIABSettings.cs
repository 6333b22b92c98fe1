namespace Cyvatix.WebServices
{
    using UnityEngine;

    /// <summary>
    /// Класс содержит настройки для реализации интерфейсов 'IConnection', 'IInitialization' и 'IPurchase' на основе OpenIAB SDK.
    /// </summary>
    public class OpenIABSettings : ScriptableObject
    {
        #region Поля
        [Tooltip("Тип магазина.")]
        [SerializeField]
        public StoreType m_storeType;

        [Tooltip("Список продуктов магазина.")]
        [SerializeField]
        public StoreProductList m_storeProducts = null;

        /// <summary>
        /// Used only for the stores named in the tooltip. It is hidden in the inspector and empty
        /// by default.
        /// </summary>
        [Tooltip("Сигнатура приложения (только для Google Play и Yandex).")]
        [SerializeField]
        [HideInInspector]
        public string m_appSignature = string.Empty;
        #endregion
    } // Class
} // Namespace
