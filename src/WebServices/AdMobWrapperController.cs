/*
 * Initializes the AdMobWrapper singleton once at startup and then removes itself. Settings come
 * from a Resources asset whose path is read from GlobalConst, or else from the serialized field.
 */
using Cyvatix.Core;
using UnityEngine;

namespace Cyvatix.WebServices
{
    public class AdMobWrapperController : MonoBehaviour
    {
        #region Редактор

        /// <summary>
        /// Настройки.
        /// </summary>
        [Tooltip("Настройки.")]
        [SerializeField]
        private AdMobSettings m_settings;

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
        private string m_settingsFileName = "AdMobSettings";

        #endregion

        /// <summary>
        /// Start runs once, before the first frame update of this component.
        /// </summary>
        private void Start()
        {
            InitializeWrapper();
        }

        private void InitializeWrapper()
        {
            // Hides this GameObject in the Hierarchy window. Destroy(this) below removes only this
            // component, not the GameObject.
            gameObject.hideFlags = HideFlags.HideInHierarchy;

            // Инициализация библиотеки.
            if (!AdMobWrapper.Instance.IsInitialized)
            {
                // If no settings are found, the wrapper stays uninitialized.
                AdMobSettings settings = GetSettings();
                if (settings != null)
                {
                    // No callback is passed, so a failed initialization shows up only in the
                    // wrapper's log.
                    AdMobWrapper.Instance.Initialize(settings);
                }
            }

            // Удаление контроллера.
            Destroy(this);
        }

        private AdMobSettings GetSettings()
        {
            if (m_autoFindSettings)
            {
                // m_settingsFileName is a key into GlobalConst, which returns a path under
                // Resources. An empty or null path falls back to the serialized field.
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
                        // An asset of another type falls through to the serialized field below.
                        if (asset is AdMobSettings)
                        {
                            return asset as AdMobSettings;
                        }
                    }
                }
            }

            // Reached when automatic lookup is off, or when the loaded asset is not AdMobSettings.
            return m_settings;
        }
    }
}
