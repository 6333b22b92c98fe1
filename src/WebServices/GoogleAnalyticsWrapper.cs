/*
 * Provides the process-wide Google Analytics wrapper behind IInitialization, IConnection and
 * IAnalytics, reached as a singleton by its controller. IsInitialized is computed from Settings,
 * and IsConnected is a plain auto-property. Neither is assigned by any method here, so both read
 * false. Initialize, Release, Connect, Disconnect and the basic LogEvent return immediately
 * without calling onResult. The overload with parameters forwards to the basic one. Unlike the
 * other wrappers, it has no OnDestroyed override, so destroying it never calls Release.
 */
namespace Cyvatix.WebServices
{
    using Cyvatix.Core;

    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Класс представляет глобальную обертку для реализации интерфейсов 'IAnalytics', 'IConnection' и 'IInitialization' на основе Google Analytics SDK.
    /// </summary>
    public class GoogleAnalyticsWrapper : SingletonGlobal<GoogleAnalyticsWrapper>, IAnalytics, IConnection, IInitialization
    {
        #region Скрытые методы
        #region Методы Unity
        /// <summary>
        /// The focus flag is received and ignored.
        /// </summary>
        private void OnApplicationFocus(bool focusStatus)
        {
            return;
        }

        protected override void OnAwaken()
        {
            gameObject.hideFlags = HideFlags.HideInHierarchy;
        }
        #endregion
        #endregion

        #region Свойства
        public bool IsConnected
        {
            get;
            private set;
        }

        public GoogleAnalyticsSettings Settings
        {
            get;
            private set;
        }

        public bool IsInitialized
        {
            get
            {
                // True only when a settings asset is stored.
                return Settings != null;
            }
        }
        #endregion

        #region Открытые методы
        #region IInitialization Members
        public void Initialize(ScriptableObject settings, Action<bool> onResult = null)
        {
            return;
        }

        public void Release(Action<bool> onResult = null)
        {
            return;
        }
        #endregion

        #region IConnection Members
        public void Connect(Action<bool> onResult = null)
        {
            return;
        }

        public void Disconnect(Action<bool> onResult = null)
        {
            return;
        }
        #endregion

        #region IAnalytics Members
        public void LogEvent(string category, string action, Action<bool> onResult = null)
        {
            return;
        }

        /// <summary>
        /// The parameters dictionary is dropped; only category, action and callback are passed on.
        /// </summary>
        public void LogEvent(string category, string action, Dictionary<string, string> parameters, Action<bool> onResult = null)
        {
            LogEvent(category, action, onResult);
        }
        #endregion
        #endregion
    } // Class
} // Namespace
