/*
 * Boots the Play Games wrapper from a scene object. At Start it resolves a settings asset, then
 * chains Initialize, Connect and SignIn through nested callbacks, each gated by the previous
 * step's success and by its own toggle. Settings resolution matches the other controllers: a
 * Resources path from GlobalConst under m_settingsFileName, with the inspector field as fallback.
 * The component removes itself right after starting the chain. Because the wrapper's Initialize
 * and Connect call onResult synchronously, everything up to the SignIn request has already run by
 * then.
 */
namespace Cyvatix.WebServices
{
    using Cyvatix.Core;

    using UnityEngine;

    /// <summary>
    /// Класс представляет контроллер для WEB-сервиса 'Google Play Games'.
    /// </summary>
    public class GooglePlayGamesWrapperController : MonoBehaviour
    {
        #region Поля
        [Tooltip("Настройки.")]
        [SerializeField]
        private GooglePlayGamesSettings m_settings = null;

        [Tooltip("Автоматическое подключение.")]
        [SerializeField]
        private bool m_autoConnect = true;

        /// <summary>
        /// Consulted only after Connect succeeded, so it has no effect when m_autoConnect is false.
        /// </summary>
        [Tooltip("Автоматический вход.")]
        [SerializeField]
        private bool m_autoSignIn = true;

        [Tooltip("Автоматический поиск настроек (путь берется из GlobalConst).")]
        [SerializeField]
        private bool m_autoFindSettings = true;

        [Tooltip("Имя файла настроек (для автоматического поиска).")]
        [SerializeField]
        private string m_settingsFileName = "GooglePlayGamesSettings";
        #endregion

        #region Скрытые методы
        #region Методы Unity
        /// <summary>
        /// Runs the Play Games chain in Start, like the other controllers.
        /// </summary>
        private void Start()
        {
            InitializeWrapper();
        }
        #endregion

        private void InitializeWrapper()
        {

            gameObject.hideFlags = HideFlags.HideInHierarchy;
            // An already-initialized wrapper is left alone: no connect or sign-in is attempted for
            // it.
            if (GooglePlayGamesWrapper.Instance.IsInitialized == false)
            {
                GooglePlayGamesSettings settings = GetSettings();
                if (settings != null)
                {
                    GooglePlayGamesWrapper.Instance.Initialize(settings, (initializeResult) =>
                    {
                        if (initializeResult == true && m_autoConnect == true)
                        {
                            GooglePlayGamesWrapper.Instance.Connect((connectResult) =>
                            {
                                if (connectResult == true && m_autoSignIn == true)
                                {
                                    // Credentials are null because the wrapper ignores them. No
                                    // callback is passed, so the outcome shows up only in the
                                    // wrapper's log.
                                    GooglePlayGamesWrapper.Instance.SignIn(null, null);
                                }
                            });
                        }
                    });
                }
            }
            // Removes just this component; the hidden GameObject stays.
            Destroy(this);
        }

        private GooglePlayGamesSettings GetSettings()
        {
            if (m_autoFindSettings == true)
            {
                // An empty path, an asset that fails to load or one of another type all lead to
                // m_settings, which may itself be null, in which case nothing is initialized.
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

                if (data is GooglePlayGamesSettings)
                {
                    return data as GooglePlayGamesSettings;
                }
            }
            return m_settings;
        }
        #endregion
    } // Class
} // Namespace
