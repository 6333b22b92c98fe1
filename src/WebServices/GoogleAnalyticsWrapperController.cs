/*
 * Bootstraps the Google Analytics wrapper from a scene object, once, at Start. It resolves a
 * settings asset and hands it to the singleton's Initialize. When the callback reports true and
 * m_autoConnect is set, it asks the wrapper to connect. Resolution tries a Resources path from
 * GlobalConst keyed by m_settingsFileName. It uses the inspector-assigned m_settings whenever
 * lookup is disabled or yields nothing usable. The component then destroys itself, whatever the
 * outcome.
 */
namespace Cyvatix.WebServices
{
    using Cyvatix.Core;

    using UnityEngine;

    /// <summary>
    /// Класс представляет контроллер для WEB-сервиса 'Google Analytics'.
    /// </summary>
    public class GoogleAnalyticsWrapperController : MonoBehaviour
    {
        #region Поля
        [Tooltip("Настройки.")]
        [SerializeField]
        private GoogleAnalyticsSettings m_settings = null;

        /// <summary>
        /// Checked inside the Initialize callback, so it matters only if that callback reports
        /// success.
        /// </summary>
        [Tooltip("Автоматическое подключение.")]
        [SerializeField]
        private bool m_autoConnect = true;

        [Tooltip("Автоматический поиск настроек (путь берется из GlobalConst).")]
        [SerializeField]
        private bool m_autoFindSettings = true;

        /// <summary>
        /// Used as a lookup key in GlobalConst; the string GlobalConst returns is the Resources
        /// path.
        /// </summary>
        [Tooltip("Имя файла настроек (для автоматического поиска).")]
        [SerializeField]
        private string m_settingsFileName = "GoogleAnalyticsSettings";
        #endregion

        #region Скрытые методы
        #region Методы Unity
        /// <summary>
        /// Runs in Start, so GlobalConst and the wrapper singleton can set themselves up first;
        /// InitializeWrapper removes the component.
        /// </summary>
        private void Start()
        {
            InitializeWrapper();
        }
        #endregion

        private void InitializeWrapper()
        {
            gameObject.hideFlags = HideFlags.HideInHierarchy;
            // A wrapper that already holds settings is not touched again, so a second controller
            // only removes itself.
            if (GoogleAnalyticsWrapper.Instance.IsInitialized == false)
            {
                GoogleAnalyticsSettings settings = GetSettings();
                // With no asset from either source, nothing is initialized and no error is logged
                // here.
                if (settings != null)
                {
                    GoogleAnalyticsWrapper.Instance.Initialize(settings, (result) =>
                    {
                        if (result == true && m_autoConnect == true)
                        {
                            GoogleAnalyticsWrapper.Instance.Connect();
                        }
                    });
                }
            }
            // Only the component is destroyed; its hidden GameObject remains.
            Destroy(this);
        }

        private GoogleAnalyticsSettings GetSettings()
        {
            if (m_autoFindSettings == true)
            {
                // An empty or null result means no configured path, so the inspector value is
                // used.
                string path = GlobalConst.Instance.GetString(m_settingsFileName);
                if (string.IsNullOrEmpty(path) == true)
                {
                    return m_settings;
                }

                var data = Resources.Load(path);
                if (data == null)
                {
                    return m_settings;
                }

                // A loaded object of another type falls through to the final return of m_settings.
                if (data is GoogleAnalyticsSettings)
                {
                    return data as GoogleAnalyticsSettings;
                }
            }
            return m_settings;
        }
        #endregion
    } // Class
} // Namespace
