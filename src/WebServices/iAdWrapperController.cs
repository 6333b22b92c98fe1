using UnityEngine;

namespace Cyvatix.WebServices
{
  /// <summary>
  /// Контроллер для 'iAd Wrapper'.
  /// </summary>
  public class iAdWrapperController : MonoBehaviour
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
    /// Выполняет настройку 'iAd Wrapper'.
    /// </summary>
    private void InitializeWrapper()
    {
      // Hides the hosting object from the hierarchy and keeps it out of saved scenes.
      gameObject.hideFlags = HideFlags.HideAndDontSave;
      if(!Cyvatix.Core.SingletonGlobal<iAdWrapper>.Instance.IsInitialized)
      {
        var settings = GetSettings();
        if(settings != null)
        {
          // Initialization is called without a callback, so its result is not observed.
          Cyvatix.Core.SingletonGlobal<iAdWrapper>.Instance.Initialize(settings);
        }
      }
      Destroy(this);
    }

    /// <summary>
    /// Выполняет поиск параметров.
    /// </summary>
    /// <returns>Результат выполнения функции.</returns>
    private iAdSettings GetSettings()
    {
      // The asset at the path from GlobalConst takes precedence over the inspector field.
      if(m_autoFindSettings)
      {
        // The file name is a GlobalConst key, and its value is the Resources path. The default key
        // is "iAdSettings".
        var path = Cyvatix.Core.SingletonGlobal<Cyvatix.Core.GlobalConst>.Instance.GetString(m_settingsFileName);
        if(!string.IsNullOrEmpty(path))
        {
          var obj = Resources.Load(path);
          if(obj != null)
          {
            // An asset of another type falls through to the final return of the inspector field.
            if(obj is iAdSettings)
            {
              return obj as iAdSettings;
            }
          }
          else
          {
            return m_settings;
          }
        }
        else
        {
          return m_settings;
        }
      }
      else
      {
        return m_settings;
      }
      return m_settings;
    }

    #endregion



    /// <summary>
    /// Настройки.
    /// </summary>
    [Tooltip("Настройки.")]
    [SerializeField]
    iAdSettings m_settings;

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
    string m_settingsFileName = "iAdSettings";
  }
}
