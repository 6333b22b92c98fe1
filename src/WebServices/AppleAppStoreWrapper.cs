using System;
using System.Collections.Generic;
using Cyvatix.Core;
using UnityEngine;

namespace Cyvatix.WebServices
{
    /// <summary>
    /// Обертка сервиса 'Apple App Store'.
    /// </summary>
    public class AppleAppStoreWrapper : SingletonGlobal<AppleAppStoreWrapper>
                                      , IInitialization, IPurchase
    {
        /// <summary>
        /// Настройки.
        /// </summary>
        public AppleAppStoreSettings Settings { get; private set; }

        /// <summary>
        /// Keeps the singleton's object out of the scene hierarchy window.
        /// </summary>
        protected override void OnAwaken()
        {
            gameObject.hideFlags = HideFlags.HideInHierarchy;
        }

        /// <summary>
        /// Release runs only when settings were set, and it logs that before doing so.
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
                // True only while Settings is set, as with the other wrappers.
                return (Settings != null);
            }
        }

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
    }
}
