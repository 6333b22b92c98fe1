namespace Cyvatix.WebServices
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Настройки.
    /// </summary>
    public class AdColonySettings : ScriptableObject
    {
        #region Building

        /// <summary>
        /// Полноэкранная реклама. AdColony - Полноэкранная видеореклама - Videos-For-Virtual-Currency (V4VC).
        /// </summary>
        [Serializable]
        public class Interstitial
        {
            /// <summary>
            /// Псевдоним.
            /// </summary>
            [SerializeField, Tooltip("Псевдоним.")]
            public string m_alias = string.Empty;

            /// <summary>
            /// Идентификатор зоны.
            /// </summary>
            [SerializeField, Tooltip("Идентификатор зоны.")]
            public string m_zoneId = string.Empty;

            /// <summary>
            /// Флаг - Videos-For-Virtual-Currency (V4VC).
            /// </summary>
            [SerializeField, Tooltip("Флаг - Videos-For-Virtual-Currency (V4VC).")]
            public bool m_V4VC = false;
        }
        #endregion Building

        /// <summary>
        /// Идентификатор приложения.
        /// </summary>
        [SerializeField, Tooltip("Идентификатор приложения.")]
        public string m_appID = string.Empty;


        /// <summary>
        /// Список полноэкранной рекламы.
        /// </summary>
        [SerializeField, Tooltip("Список полноэкранной рекламы."), HideInInspector]
        public List<Interstitial> m_interstitials = new List<Interstitial>();
    }
}
