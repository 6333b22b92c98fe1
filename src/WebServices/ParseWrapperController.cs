using UnityEngine;

namespace Cyvatix.WebServices
{
  /// <summary>
  /// Контроллер для 'Parse Wrapper'.
  /// </summary>
  public class ParseWrapperController : MonoBehaviour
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
    /// Выполняет настройку 'Parse Wrapper'.
    /// </summary>
    private void InitializeWrapper()
    {
      // Hides the object that hosts this controller from the hierarchy and keeps it out of saved
      // scenes.
      gameObject.hideFlags = HideFlags.HideAndDontSave;
      // Skips setup when the global singleton already has settings, so a controller in a later
      // scene does not initialize it a second time.
      if(!Cyvatix.Core.SingletonGlobal<ParseWrapper>.Instance.IsInitialized)
      {
        var settings = GetSettings();
        if(settings != null)
        {
          Cyvatix.Core.SingletonGlobal<ParseWrapper>.Instance.Initialize(settings, result =>
            {
              // Connects only when initialization succeeded and auto-connect is enabled. The
              // result of Connect is ignored.
              if(result && m_autoConnect)
              {
                Cyvatix.Core.SingletonGlobal<ParseWrapper>.Instance.Connect();
              }
            });
        }
      }
      // Only this component is removed after one run. The game object stays.
      Destroy(this);
    }

    /// <summary>
    /// Выполняет поиск параметров.
    /// </summary>
    /// <returns>Результат выполнения функции.</returns>
    private ParseSettings GetSettings()
    {
      // Lookup order: the asset at the path read from GlobalConst comes first, and the inspector
      // field is the fallback.
      if(m_autoFindSettings)
      {
        // The file name is used as a key into GlobalConst, and the string it returns is the
        // Resources path. By default the key is "ParseSettings".
        var path = Cyvatix.Core.SingletonGlobal<Cyvatix.Core.GlobalConst>.Instance.GetString(m_settingsFileName);
        if(!string.IsNullOrEmpty(path))
        {
          // Resources.Load returns null when no asset exists at the path.
          var obj = Resources.Load(path);
          if(obj != null)
          {
            // An asset of another type is not used. Control falls through to the final return of
            // the inspector field.
            if(obj is ParseSettings)
            {
              return obj as ParseSettings;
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
    ParseSettings m_settings;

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
    string m_settingsFileName = "ParseSettings";
  }
}
