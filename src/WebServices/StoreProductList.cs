namespace Cyvatix.WebServices {
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Список продуктов в магазине.
    /// </summary>
    [Serializable]
    public class StoreProductList : ScriptableObject {
        /// <summary>
        /// Продукт в магазине.
        /// </summary>
        [Serializable]
        public class Data {

            /// <summary>
            /// Имя продукта в магазине.
            /// </summary>
            public string Name {
                get { return m_name; }
                set { m_name = value; }
            }

            /// <summary>
            /// Наименование внутриигровой покупки.
            /// </summary>
            public string InApp {
                get { return m_inAppKey; }
                set { m_inAppKey = value; }
            }

            /// <summary>
            /// Загружен ли.
            /// </summary>
            public bool IsLoaded {
                // A product with no in-app key needs nothing from the store, so it always counts
                // as loaded.
                get { return m_inAppKey != null ? m_isLoaded : true; }

                // The setter is ignored while there is no in-app key, so the getter stays true.
                set {
                    if (m_inAppKey != null) {
                        m_isLoaded = value;
                    }
                }
            }

            /// <summary>
            /// Доступен ли.
            /// </summary>
            public bool IsAvailable {
                get { return m_isAvailable; }
                set { m_isAvailable = value; }
            }

            /// <summary>
            /// Является ли перманентным (один раз покупается, либо всегда доступен).
            /// </summary>
            public bool IsPermanent {
                get { return m_isPermanent; }
                set { m_isPermanent = value; }
            }

            /// <summary>
            /// Был ли куплен.
            /// </summary>
            public bool IsBought {
                // Only permanent products remember a purchase; a consumable always reads as not
                // bought, even if the flag was stored earlier.
                get { return m_isPermanent ? m_isBought : false; }

                // Order matters: an unavailable product ignores the change first, then only
                // permanent ones store it. For example, a permanent but unavailable product keeps
                // its old value.
                set {
                    if (!m_isAvailable) {
                        return;
                    }
                    if (m_isPermanent) {
                        m_isBought = value;
                    }
                }
            }

            /// <summary>
            /// Заголовок продукта в магазине.
            /// </summary>
            public string Title {
                get { return m_title; }
                set { m_title = value; }
            }

            /// <summary>
            /// Описание продукта в магазине.
            /// </summary>
            public string Description {
                get { return m_description; }
                set { m_description = value; }
            }

            /// <summary>
            /// Цена.
            /// </summary>
            public string Price {
                get { return m_price; }
                set { m_price = value; }
            }

            /// <summary>
            /// Продукты, которые сделаются доступными.
            /// </summary>
            public string[] ProductsToMakeAvailable {
                get { return m_productsToMakeAvailable; }
                set { m_productsToMakeAvailable = value; }
            }

            /// <summary>
            /// Продукты, которые содержаться в данных (для бесплатного получения).
            /// </summary>
            public string[] ProductsInside {
                get { return m_productsInside; }
                set { m_productsInside = value; }
            }

            /// <summary>
            /// Значение.
            /// </summary>
            public string Value {
                get { return m_value; }
                set { m_value = value; }
            }

            /// <summary>
            /// Имя.
            /// </summary>
            [SerializeField]
            private string m_name = null;

            /// <summary>
            /// Является перманентным или нет (один раз покупается, либо всегда доступен).
            /// </summary>
            [SerializeField]
            private bool m_isPermanent = false;

            /// <summary>
            /// Доступен или нет.
            /// </summary>
            [SerializeField]
            private bool m_isAvailable = false;

            /// <summary>
            /// Куплен/получен или нет.
            /// </summary>
            [SerializeField]
            private bool m_isBought = false;

            /// <summary>
            /// Продукты, которые сделаются доступными.
            /// </summary>
            [SerializeField]
            private string[] m_productsToMakeAvailable = null;

            /// <summary>
            /// Продукты, которые содержаться в данных (для бесплатного получения).
            /// </summary>
            [SerializeField]
            private string[] m_productsInside = null;

            /// <summary>
            /// Ключ внутриигровой покупки.
            /// </summary>
            [SerializeField, HideInInspector]
            private string m_inAppKey = null;

            /// <summary>
            /// Цена.
            /// </summary>
            [SerializeField, HideInInspector]
            private string m_price = null;

            /// <summary>
            /// Заголовок.
            /// </summary>
            [SerializeField]
            private string m_title = null;

            /// <summary>
            /// Описание.
            /// </summary>
            [SerializeField]
            private string m_description = null;

            /// <summary>
            /// Загружен или нет.
            /// </summary>
            [SerializeField]
            private bool m_isLoaded = false;

            /// <summary>
            /// Значение.
            /// </summary>
            [SerializeField]
            private string m_value = string.Empty;
        }

        /// <summary>
        /// Имена продуктов в магазине.
        /// </summary>
        public string[] ProductNames {
            // Like InAppKeys, this returns a new array in list order on each call.
            get {
                int count = m_dataList.Count;
                string[] list = new string[count];
                for (int i = 0; i < count; ++i) {
                    list[i] = m_dataList[i].Name;
                }
                return list;
            }
        }

        /// <summary>
        /// Данные всех продуктов в магазине.
        /// </summary>
        public Data[] All { get { return m_dataList.ToArray(); } }

        /// <summary>
        /// Внутриигровая покупка.
        /// </summary>
        public InAppList CurrentInApp { get { return m_inApp; } set { m_inApp = value; } }

        /// <summary>
        /// Получить данные по имени.
        /// </summary>
        public Data GetData(string name) {
            foreach (var data in m_dataList) {
                if (data.Name == name) {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Добавить продукт.
        /// </summary>
        public bool Add(string name) {
            // Names are unique within the list; GetData relies on this and returns the first
            // match.
            if (GetData(name) != null) { return false; }
            var data = new Data { Name = name};
            m_dataList.Add(data);
            return true;
        }

        /// <summary>
        /// Добавить продукт.
        /// </summary>
        public bool Add(Data product) {
            // Null and duplicate names are rejected with false, and the list is left unchanged.
            if (product == null) { return false; }
            if (GetData(product.Name) != null) { return false; }
            m_dataList.Add(product);
            return true;
        }

        /// <summary>
        /// Ссылка на список внутриигроыых покупокю
        /// </summary>
        [SerializeField]
        private InAppList m_inApp = null;

        /// <summary>
        /// Данные продуктов в магазине.
        /// </summary>
        [SerializeField]
        private List<Data> m_dataList = new List<Data>();
    }
}
