/*
 * Bootstraps the global AdColony wrapper from a scene object. On Start it initializes the wrapper
 * with the settings found by GetSettings, connects on success when auto-connect is set, and then
 * removes itself. GetSettings prefers an asset loaded from Resources at a path looked up in
 * GlobalConst. It falls back to the inspector-assigned asset whenever the path is empty, nothing
 * loads, or the loaded object is another type.
 */
namespace Cyvatix.WebServices
{
    using Core;
    using UnityEngine;

    /// <summary>
    /// Контроллер обертки AdColony.
    /// </summary>
    public class AdColonyWrapperController : MonoBehaviour
    {
        /// <summary>
        /// Настройки.
        /// </summary>
        [SerializeField, Tooltip("Настройки.")]
        private AdColonySettings m_settings = null;

        /// <summary>
        /// Автоматическое подключение.
        /// </summary>
        [SerializeField, Tooltip("Автоматическое подключение.")]
        private bool m_autoConnect = true;


        /// <summary>
        /// Автоматический поиск настроек (путь берется из GlobalConst).
        /// </summary>
        [SerializeField, Tooltip("Автоматический поиск настроек (путь берется из GlobalConst).")]
        private bool m_autoFindSettings = true;

        /// <summary>
        /// Имя файла настроек (для автоматического поиска).
        /// </summary>
        [SerializeField, Tooltip("Имя файла настроек (для автоматического поиска).")]
        private string m_settingsFileName = "AdColonySettings";

        private void Start() {
            InitializeWrapper();
        }

        private void InitializeWrapper() {
            gameObject.hideFlags = HideFlags.HideInHierarchy;
            // An already initialized wrapper is left as it is, so controllers in several scenes do
            // not conflict; the controller still removes itself.
            if (!AdColonyWrapper.Instance.IsInitialized) {
                var settings = GetSettings();
                if (settings != null) {
                    // Initialize runs its callback before returning, so Connect happens before the
                    // Destroy below. Connect is called without a callback, and a failure, such as
                    // having no network, is not retried here.
                    AdColonyWrapper.Instance.Initialize(settings, (result) => {
                        // Подключение.
                        if (result && m_autoConnect) {
                            AdColonyWrapper.Instance.Connect();
                        }
                    });
                }
            }
            // Removes only this component, not its game object, whether or not initialization ran.
            Destroy(this);
        }

        private AdColonySettings GetSettings() {
            if (m_autoFindSettings) {
                // Получение имени файла из глобального пути.
                var fileName = GlobalConst.Instance.GetString(m_settingsFileName);
                if (!string.IsNullOrEmpty(fileName)) {
                    // Чтение настроек из ресурсов.
                    var resource = Resources.Load(fileName);
                    if (resource != null) {
                        // Проверка типа.
                        if (resource is AdColonySettings) {
                            return resource as AdColonySettings;
                        }
                        else {
                            return m_settings;
                        }
                    }
                    else {
                        return m_settings;
                    }
                }
                else {
                    return m_settings;
                }
            }
            return m_settings;
        }
    }
}
