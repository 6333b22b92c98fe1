using UnityEngine;
using UnityEngine.Advertisements;

namespace Cyvatix.WebServices
{
  /// <summary>
  /// Контроллер для 'Unity Ads Wrapper'.
  /// </summary>
  public class UnityAdsWrapperController : MonoBehaviour
  {
    #region Методы (Unity)

    /// <summary>
    /// Выполняется в 'Start'.
    /// </summary>
    private void Start()
    {
      InitializeWrapper();
    }

    #endregion



    #region Разное

    /// <summary>
    /// Выполняет настройку 'Advertisement'.
    /// </summary>
    private void InitializeWrapper()
    {
      // Hides the hosting object from the hierarchy and keeps it out of saved scenes.
      gameObject.hideFlags = HideFlags.HideAndDontSave;
      // Skips setup when the global singleton is already initialized, so repeated controllers do
      // nothing.
      if(!UnityAdsWrapper.Instance.IsInitialized)
      {
        var settings = GetSettings();
        if(settings != null)
        {
          UnityAdsWrapper.Instance.Initialize(settings, result =>
            {
              // Connects only after initialization succeeds and only when auto-connect is enabled.
              // The result of Connect is not checked.
              if(result && m_autoConnect)
              {
                UnityAdsWrapper.Instance.Connect();
              }
            });
        }
      }
      // Removes only this component after its single run.
      Destroy(this);
    }

    /// <summary>
    /// Выполняет поиск параметров.
    /// </summary>
    /// <returns>Результат выполнения функции.</returns>
    private UnityAdsSettings GetSettings()
    {
      // The asset at the path from GlobalConst takes precedence over the inspector field.
      if(m_autoFindSettings)
      {
        // The file name is a GlobalConst key, and its value is the Resources path. The default key
        // is "UnityAdsSettings".
        var path = Cyvatix.Core.SingletonGlobal<Cyvatix.Core.GlobalConst>.Instance.GetString(m_settingsFileName);
        if(!string.IsNullOrEmpty(path))
        {
          var obj = Resources.Load(path);
          if(obj != null)
          {
            // An asset of another type is skipped, and the inspector field is returned at the end.
            if(obj is UnityAdsSettings)
            {
              return obj as UnityAdsSettings;
            }
          }
          else if(m_settings != null)
          {
            return m_settings;
          }
        }
      }
      else if(m_settings != null)
      {
        return m_settings;
      }
      // This can be null. The caller then skips initialization.
      return m_settings;
    }

    #endregion



    /// <summary>
    /// Настройки.
    /// </summary>
    [Tooltip("Настройки.")]
    [SerializeField]
    UnityAdsSettings m_settings;

    /// <summary>
    /// Автоматическое подключение.
    /// </summary>
    [Tooltip("Автоматическое подключение.")]
    [SerializeField]
    bool m_autoConnect = true;

    /// <summary>
    /// Автоматический поиск настроек (путь берется из GlobalConst).
    /// </summary>
    [Tooltip("Автоматический поиск настроек (путь берется из GlobalConst).")]
    [SerializeField]
    bool m_autoFindSettings = true;

    /// <summary>
    /// Имя файла настроек (для автоматического поиска).
    /// </summary>
    [Tooltip("Имя файла настроек (для автоматического поиска).")]
    [SerializeField]
    string m_settingsFileName = "UnityAdsSettings";
  }
}
