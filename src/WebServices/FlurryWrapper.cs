/*
 * Provides the process-wide analytics wrapper that its controller reaches through Instance, behind
 * IInitialization, IConnection and IAnalytics. Initialization state is derived from Settings
 * alone, so IsInitialized turns true only once Settings is assigned. Every interface method here
 * returns at once without touching Settings or IsConnected and without invoking onResult. Work a
 * caller places inside the callback, as the controller does with Connect, therefore does not run.
 */
namespace Cyvatix.WebServices
{
    using Cyvatix.Core;

    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Класс представляет глобальную обертку для реализации интерфейсов 'IAnalytics', 'IConnection' и 'IInitialization' на основе Flurry SDK.
    /// </summary>
    public class FlurryWrapper : SingletonGlobal<FlurryWrapper>, IAnalytics, IConnection, IInitialization
    {
        #region Свойства
        /// <summary>
        /// Nothing in this class assigns it, so it keeps its default of false.
        /// </summary>
        public bool IsConnected
        {
            get;
            private set;
        }

        public FlurrySettings Settings
        {
            get;
            private set;
        }

        /// <summary>
        /// Derived rather than stored: a non-null Settings is the only initialization flag.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return Settings != null;
            }
        }
        #endregion

        #region Скрытые методы
        #region Методы Unity
        /// <summary>
        /// Hides the singleton's object from the Hierarchy window; the object stays in the scene.
        /// </summary>
        protected override void OnAwaken()
        {
            gameObject.hideFlags = HideFlags.HideInHierarchy;
        }

        protected override void OnDestroyed()
        {
            // Release runs only when settings were taken, so destroying an uninitialized wrapper
            // just ends here.
            if (IsInitialized == true)
            {
                Log.Info("Будет выполнено освобождение ресурсов.");
                Release();
            }
        }
        #endregion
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

        public void LogEvent(string category, string action, Dictionary<string, string> parameters, Action<bool> onResult = null)
        {
            return;
        }
        #endregion
        #endregion
    } // Class
} // Namespace
