namespace Cyvatix.WebServices {
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Настройки.
    /// </summary>
    public class AdMobSettings : ScriptableObject {
        /// <summary>
        /// Баннер.
        /// </summary>
        [Serializable]
        public class Banner {
            /// <summary>
            /// Псевдоним.
            /// </summary>
            [SerializeField, Tooltip("Псевдоним.")]
            public string m_alias = string.Empty;

            /// <summary>
            /// Идентификатор рекламного блока.
            /// </summary>
            [SerializeField, Tooltip("Идентификатор рекламного блока.")]
            public string m_adUnitID = string.Empty;

            /// <summary>
            /// Расположение.
            /// </summary>
            [SerializeField, Tooltip("Расположение.")]
            public AdMobWrapper.BannerLayout m_layout;

            /// <summary>
            /// Размер.
            /// </summary>
            [SerializeField, Tooltip("Размер.")]
            public AdMobWrapper.BannerSize m_size;
        }

        /// <summary>
        /// Полноэкранная реклама.
        /// </summary>
        [Serializable]
        public class Interstitial {
            /// <summary>
            /// Псевдоним.
            /// </summary>
            [SerializeField, Tooltip("Псевдоним.")]
            public string m_alias = string.Empty;

            /// <summary>
            /// Идентификатор рекламного блока.
            /// </summary>
            [SerializeField, Tooltip("Идентификатор рекламного блока.")]
            public string m_adUnitID = string.Empty;
        }

        /// <summary>
        /// Список баннеров.
        /// </summary>
        [SerializeField, Tooltip("Список баннеров."), HideInInspector]
        public List<Banner> m_banners = new List<Banner>();

        /// <summary>
        /// Список полноэкранной рекламы.
        /// </summary>
        [SerializeField, Tooltip("Список полноэкранной рекламы."), HideInInspector]
        public List<Interstitial> m_interstitials = new List<Interstitial>();
    }
}
