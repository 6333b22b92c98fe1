/*
 * Starts the AppleGameCenterWrapper singleton when the game begins. It picks settings from a
 * Resources asset named through GlobalConst, or else from the serialized field. It then calls
 * Initialize, passing a callback that can chain Connect and SignIn. Each step in that chain runs
 * only inside the previous step's callback, and only when that step reported success and its auto
 * flag is set.
 */
using Cyvatix.Core;
using UnityEngine;

namespace Cyvatix.WebServices
{
    public class AppleGameCenterWrapperController : MonoBehaviour
    {
        #region Редактор

        /// <summary>
        /// Настройки.
        /// </summary>
        [Tooltip("Настройки.")]
        [SerializeField]
        private AppleGameCenterSettings m_settings;

        /// <summary>
        /// Автоматическое подключение.
        /// </summary>
        [Tooltip("Автоматическое подключение.")]
        [SerializeField]
        private bool m_autoConnect = true;

        /// <summary>
        /// Автоматический вход.
        /// </summary>
        [Tooltip("Автоматический вход.")]
        [SerializeField]
        private bool m_autoSignIn = true;

        /// <summary>
        /// Автоматический поиск настроек (путь берется из GlobalConst).
        /// </summary>
        [Tooltip("Автоматический поиск настроек (путь берется из GlobalConst).")]
        [SerializeField]
        private bool m_autoFindSettings = true;

        /// <summary>
        /// Имя файла настроек (для автоматического поиска).
        /// </summary>
        [Tooltip("Имя файла настроек (для автоматического поиска).")]
        [SerializeField]
        private string m_settingsFileName = "AppleGameCenterSettings";

        #endregion

        /// <summary>
        /// Start runs the chain below; InitializeWrapper removes the component.
        /// </summary>
        private void Start()
        {
            InitializeWrapper();
        }

        private void InitializeWrapper()
        {
            // Hides this GameObject in the Hierarchy window. Destroy(this) removes only this
            // component.
            gameObject.hideFlags = HideFlags.HideInHierarchy;

            // Инициализация библиотеки.
            if (!AppleGameCenterWrapper.Instance.IsInitialized)
            {
                // Without settings, nothing is initialized and neither Connect nor SignIn is
                // attempted.
                AppleGameCenterSettings settings = GetSettings();
                if (settings != null)
                {
                    // The callback is a lambda that reads m_autoConnect and m_autoSignIn when it
                    // runs, not when it is created.
                    AppleGameCenterWrapper.Instance.Initialize(settings, (initializeResult) =>
                    {
                        if (initializeResult)
                        {
                            if (m_autoConnect)
                            {
                                // Connect is requested only after initialization reports true and
                                // m_autoConnect is set.
                                AppleGameCenterWrapper.Instance.Connect((connectResult) =>
                                {
                                    if (connectResult)
                                    {
                                        if (m_autoSignIn)
                                        {
                                            // SignIn gets null for both user name and password,
                                            // and no callback, so its result is not observed here.
                                            AppleGameCenterWrapper.Instance.SignIn(null, null);
                                        }
                                    }
                                });
                            }
                        }
                    });
                }
            }

            // Удаление контроллера.
            Destroy(this);
        }

        private AppleGameCenterSettings GetSettings()
        {
            if (m_autoFindSettings)
            {
                // m_settingsFileName is a key into GlobalConst, which returns a Resources path. An
                // empty or null path falls back to the serialized field.
                string resourcePath = GlobalConst.Instance.GetString(m_settingsFileName);
                if (string.IsNullOrEmpty(resourcePath))
                {
                    return m_settings;
                }
                else
                {
                    UnityEngine.Object asset = Resources.Load(resourcePath);
                    if (asset == null)
                    {
                        return m_settings;
                    }
                    else
                    {
                        // An asset of another type falls through to the serialized field.
                        if (asset is AppleGameCenterSettings)
                        {
                            return asset as AppleGameCenterSettings;
                        }
                    }
                }
            }

            // Reached when automatic lookup is off, or when the loaded asset is not
            // AppleGameCenterSettings.
            return m_settings;
        }
    }
}
