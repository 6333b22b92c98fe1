using UnityEngine;

namespace Cyvatix.WebServices
{
    /// <summary>
    /// Настройки обертки сервиса 'Apple App Store'.
    /// </summary>
    public class AppleAppStoreSettings : ScriptableObject
    {
        /// <summary>
        /// Список продуктов магазина.
        /// </summary>
        [Tooltip("Список продуктов магазина.")]
        [SerializeField]
        public StoreProductList m_storeProducts;
    }
}
