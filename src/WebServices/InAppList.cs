namespace Cyvatix.WebServices {
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Список внутриигровых покупок.
    /// </summary>
    [Serializable]
    public class InAppList : ScriptableObject {
        #region Data

        /// <summary>
        /// Данные.
        /// </summary>
        [Serializable]
        public class Data {
            /// <summary>
            /// Конструктор.
            /// </summary>
            public Data(string key, string sku) {
                // Data is only built by Add(key, sku), which has already checked that neither the
                // key nor the SKU is taken.
                m_key = key;
                m_sku = sku;
            }

            /// <summary>
            /// Ключ внутриигровой покупки.
            /// </summary>
            public string Key { get { return m_key; } }

            /// <summary>
            /// Имя внутриигровой покупки.
            /// </summary>
            public string SKU { get { return m_sku; } }

            /// <summary>
            /// Ключ внутриигровой покупки.
            /// </summary>
            [SerializeField]
            private string m_key = null;

            /// <summary>
            /// Имя внутриигровой покупки.
            /// </summary>
            [SerializeField]
            private string m_sku = null;
        }
        #endregion Data

        /// <summary>
        /// Ключи всех внутриигровых покупок.
        /// </summary>
        public string[] InAppKeys {
            get {
                // Builds a fresh array on each call, in list order, so callers can change it
                // without touching the catalogue.
                int count = m_dataList.Count;
                string[] list = new string[count];
                for (int i = 0; i < count; ++i) {
                    list[i] = m_dataList[i].Key;
                }
                return list;
            }
        }

        /// <summary>
        /// Данные всех внутриигровых покупок.
        /// </summary>
        public Data[] All { get { return m_dataList.ToArray(); } }

        /// <summary>
        /// Добавить внутриигровую покупку.
        /// </summary>
        public bool Add(string key, string sku) {
            // Keys and SKUs are each unique across the list, so GetSKU and GetKey map one-to-one.
            // A pair that repeats either side is rejected whole.
            if (GetSKU(key) != null || GetKey(sku) != null) { return false; }
            var inApp = new Data(key, sku);
            m_dataList.Add(inApp);
            return true;
        }

        /// <summary>
        /// Добавить внутриигровую покупку.
        /// </summary>
        public bool Add(params Data[] inApps) {
            // Each element is checked against the list as it grows, so a second entry in the same
            // batch with a repeated key or SKU is rejected too. The others are still added; false
            // only says that at least one was skipped.
            var result = true;
            foreach(var inApp in inApps) {
                if (inApp == null) {
                    result = false;
                }
                else if (!Unique(inApp.Key, inApp.SKU)) {
                    result = false;
                }
                else {
                    m_dataList.Add(inApp);
                }
            }
            return result;
        }

        /// <summary>
        /// Возвращает имя внутриигровой покупки по ключу.
        /// </summary>
        public string GetSKU(string key) {
            // Returns the first match; null means the key is absent.
            foreach (var data in m_dataList) {
                if (data.Key == key) {
                    return data.SKU;
                }
            }
            return null;
        }

        /// <summary>
        /// Возвращает ключ внутриигровой покупки по имени.
        /// </summary>
        public string GetKey(string sku) {
            foreach (var data in m_dataList) {
                if (data.SKU == sku) {
                    return data.Key;
                }
            }
            return null;
        }

        /// <summary>
        /// Получить данные по ключу.
        /// </summary>
        public Data GetData(string key) {
            foreach (var data in m_dataList) {
                if (data.Key == key) {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Проверить уникальность.
        /// </summary>
        private bool Unique(string key, string sku) {
            // True only if neither the key nor the SKU is already used by any entry.
            return GetSKU(key) == null && GetKey(sku) == null;
        }

        /// <summary>
        /// Данные внутриигровых покупок.
        /// </summary>
        [SerializeField]
        private List<Data> m_dataList = new List<Data>();
    }
}
