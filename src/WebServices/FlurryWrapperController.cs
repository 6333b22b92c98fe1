/*
 * Bootstraps the Flurry wrapper once from a scene object. At Start it picks a settings asset,
 * initializes the singleton with it and, if the Initialize callback reports success and
 * auto-connect is on, connects. The asset comes from a Resources path that GlobalConst returns for
 * m_settingsFileName. It falls back to the inspector field when lookup is off, the path is empty,
 * nothing loads or the asset has another type. The component removes itself after this single
 * attempt.
 */
namespace Cyvatix.WebServices
{
    using Cyvatix.Core;

    using UnityEngine;

    /// <summary>
    /// Класс представляет контроллер для WEB-сервиса 'Flurry'.
    /// </summary>
    public class FlurryWrapperController : MonoBehaviour
    {
        #region Поля
        [Tooltip("Настройки.")]
        [SerializeField]
        private FlurrySettings m_settings = null;

        /// <summary>
        /// Applied only after Initialize reports true through its callback.
        /// </summary>
        [Tooltip("Автоматическое подключение.")]
        [SerializeField]
        private bool m_autoConnect = true;

        [Tooltip("Автоматический поиск настроек (путь берется из GlobalConst).")]
        [SerializeField]
        private bool m_autoFindSettings = true;

        /// <summary>
        /// Not a Resources path itself but the key passed to GlobalConst.GetString, whose result is
        /// used as the path.
        /// </summary>
        [Tooltip("Имя файла настроек (для автоматического поиска).")]
        [SerializeField]
        private string m_settingsFileName = "FlurrySettings";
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
            // An already-initialized wrapper, for example from a controller in an earlier scene,
            // is left alone, but this component is still removed below.
            if (FlurryWrapper.Instance.IsInitialized == false)
            {
                FlurrySettings settings = GetSettings();
                if (settings != null)
                {
                    FlurryWrapper.Instance.Initialize(settings, (result) =>
                    {
                        if (result == true && m_autoConnect == true)
                        {
                            FlurryWrapper.Instance.Connect();
                        }
                    });
                }
            }
            // Removes only this component, not its GameObject, and runs whether or not
            // initialization was attempted.
            Destroy(this);
        }

        private FlurrySettings GetSettings()
        {
            if (m_autoFindSettings == true)
            {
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

                // An asset of another type is not returned; control falls through to the inspector
                // value.
                if (data is FlurrySettings)
                {
                    return data as FlurrySettings;
                }
            }
            return m_settings;
        }
        #endregion
    } // Class
} // Namespace
