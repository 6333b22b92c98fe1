/*
 * Holds the settings sources for the AppleAppStoreWrapper singleton: an asset whose Resources path
 * GlobalConst provides, or else the serialized field. Start removes the component.
 */
using Cyvatix.Core;
using UnityEngine;

namespace Cyvatix.WebServices
{
    public class AppleAppStoreWrapperController : MonoBehaviour
    {
        #region Редактор

        /// <summary>
        /// Настройки.
        /// </summary>
        [Tooltip("Настройки.")]
        [SerializeField]
        private AppleAppStoreSettings m_settings;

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
        private string m_settingsFileName = "AppleAppStoreSettings";

        #endregion

        /// <summary>
        /// Start removes this component on its first frame, and nothing else runs here.
        /// </summary>
        private void Start()
        {
            Destroy(this);
        }

        private void InitializeWrapper()
        {
            // Hides this GameObject in the Hierarchy window. Destroy(this) removes only this
            // component.
            gameObject.hideFlags = HideFlags.HideInHierarchy;

            // Инициализация библиотеки.
            if (!AppleAppStoreWrapper.Instance.IsInitialized)
            {
                // Initialization is skipped when no settings are found.
                AppleAppStoreSettings settings = GetSettings();
                if (settings != null)
                {
                    AppleAppStoreWrapper.Instance.Initialize(settings);
                }
            }

            // Удаление контроллера.
            Destroy(this);
        }

        private AppleAppStoreSettings GetSettings()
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
                        if (asset is AppleAppStoreSettings)
                        {
                            return asset as AppleAppStoreSettings;
                        }
                    }
                }
            }

            // Reached when automatic lookup is off, or when the loaded asset has the wrong type.
            return m_settings;
        }
    }
}
