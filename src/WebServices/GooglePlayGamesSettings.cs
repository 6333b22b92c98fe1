namespace Cyvatix.WebServices
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Класс содержит настройки для реализации интерфейсов 'IAchievements', 'IAuthenticate', 'IConnection', 'IInitialization' и 'ILeaderboards' на основе Google Play Games SDK.
    /// </summary>
    public class GooglePlayGamesSettings : ScriptableObject
    {
        #region Поля
        /// <summary>
        /// Maps a game-side alias (m_key) to a service ID (m_value). It is hidden in the inspector,
        /// so it is edited some other way. Lookups use the first match, so a later duplicate key is
        /// never used.
        /// </summary>
        [Tooltip("Список псевдонимов достижений.")]
        [SerializeField]
        [HideInInspector]
        public List<KeyValue> m_achievementAliases = new List<KeyValue>();

        [Tooltip("Список псевдонимов таблиц.")]
        [SerializeField]
        [HideInInspector]
        public List<KeyValue> m_leaderboardAliases = new List<KeyValue>();
        #endregion

        #region Вложенные типы
        /// <summary>
        /// A serializable pair, so Unity keeps the lists in the asset.
        /// </summary>
        [Serializable]
        public class KeyValue
        {
            #region Поля
            [Tooltip("Ключ.")]
            [SerializeField]
            public string m_key = string.Empty;

            [Tooltip("Значение.")]
            [SerializeField]
            public string m_value = string.Empty;
            #endregion
        } // Class
        #endregion
    } // Class
} // Namespace
