using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.WebServices
{
    /// <summary>
    /// Настройки обертки сервиса 'Apple GameCenter'.
    /// </summary>
    public class AppleGameCenterSettings : ScriptableObject
    {
        /// <summary>
        /// Пара ключ-значение.
        /// </summary>
        [System.Serializable]
        public class KeyValue
        {
            /// <summary>
            /// Ключ.
            /// </summary>
            [Tooltip("Ключ.")]
            [SerializeField]
            public string m_key = string.Empty;

            /// <summary>
            /// Значение.
            /// </summary>
            [Tooltip("Значение.")]
            [SerializeField]
            public string m_value = string.Empty;
        }

        /// <summary>
        /// Список псевдонимов достижений.
        /// </summary>
        [HideInInspector]
        [Tooltip("Список псевдонимов достижений.")]
        [SerializeField]
        public List<KeyValue> m_achievementAliases = new List<KeyValue>();

        /// <summary>
        /// Список псевдонимов таблиц.
        /// </summary>
        [Tooltip("Список псевдонимов таблиц.")]
        [HideInInspector]
        [SerializeField]
        public List<KeyValue> m_leaderboardAliases = new List<KeyValue>();
    }
}
