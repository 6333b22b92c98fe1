using System;
using UnityEngine;

namespace Cyvatix.WebServices
{
  /// <summary>
  /// Обертка для 'Parse Backend'.
  /// </summary>
  public class ParseWrapper : Cyvatix.Core.SingletonGlobal<ParseWrapper>, IAuthenticate, IConnection, IDatabase, IInitialization
  {
    #region Методы (Unity)

    /// <summary>
    /// Выполняется в 'Awake'.
    /// </summary>
    protected override void OnAwaken()
    {
      // Hides the singleton's object from the hierarchy and keeps it out of saved scenes, so it
      // lives apart from any scene asset.
      gameObject.hideFlags = HideFlags.HideAndDontSave;
    }

    /// <summary>
    /// Выполняется в 'OnDestroy'.
    /// </summary>
    protected override void OnDestroyed()
    {
      // Release is attempted only when settings are present, because initialization state is
      // derived from Settings and has no separate flag.
      if(IsInitialized)
      {
        Cyvatix.Core.Log.Info("Будет выполнено освобождение ресурсов.");
        Release();
      }
    }

    #endregion



    #region Методы IInitialization

    /// <summary>
    /// Признак выполнения инициализации.
    /// </summary>
    public bool IsInitialized
    {
      get
      {
        // Initialization state follows Settings alone: non-null means initialized, and setting it
        // back to null is what marks the wrapper as released.
        return Settings != null;
      }
    }

    /// <summary>
    /// Выполняет инициализацию.
    /// </summary>
    /// <param name="settings">Параметры.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void Initialize(ScriptableObject settings, Action<bool> onResult = null)
    {
    }

    /// <summary>
    /// Выполняет освобождение ресурсов.
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void Release(Action<bool> onResult = null)
    {
    }

    #endregion



    #region Методы IConnection

    /// <summary>
    /// Признак выполнения подключения.
    /// </summary>
    public bool IsConnected
    {
      get;
      // Only this class can change the connection state.
      private set;
    }

    /// <summary>
    /// Выполняет подключение.
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void Connect(Action<bool> onResult = null)
    {
    }

    /// <summary>
    /// Выполняет отключение.
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void Disconnect(Action<bool> onResult = null)
    {
    }

    #endregion



    #region Методы IAuthenticate

    /// <summary>
    /// Признак выполнения аутентификации пользователя.
    /// </summary>
    public bool IsAuthenticated
    {
      get;
      // The protected setter lets a subclass record the authentication result.
      protected set;
    }

    /// <summary>
    /// Имя текущего пользователя.
    /// </summary>
    public string UserName
    {
      get;
      // The user name can be set only from this class or a subclass.
      protected set;
    }

    /// <summary>
    /// Выполняет регистрацию нового пользователя.
    /// </summary>
    /// <param name="userName">Имя пользователя.</param>
    /// <param name="password">Пароль.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void SignUp(string userName, string password, Action<bool> onResult = null)
    {
    }

    /// <summary>
    /// Выполняет вход в учетную запись пользователя.
    /// </summary>
    /// <param name="userName">Имя пользователя.</param>
    /// <param name="password">Пароль.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void SignIn(string userName, string password, Action<bool> onResult = null)
    {
    }

    /// <summary>
    /// Выполняет выход из учетной записи пользователя.
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void SignOut(Action<bool> onResult = null)
    {
    }

    #endregion



    #region Методы IDatabase

    /// <summary>
    /// Добавляет записи.
    /// </summary>
    /// <param name="requestData">Параметры.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void InsertRows(object requestData, Action<bool> onResult = null)
    {
    }

    /// <summary>
    /// Изменяет записи.
    /// </summary>
    /// <param name="requestData">Параметры.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void UpdateRows(object requestData, Action<bool> onResult = null)
    {
    }

    /// <summary>
    /// Удаляет записи.
    /// </summary>
    /// <param name="requestData">Параметры.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void DeleteRows(object requestData, Action<bool> onResult = null)
    {
    }

    /// <summary>
    /// Извлекает записи.
    /// </summary>
    /// <param name="requestData">Параметры.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void SelectRows(object requestData, Action<bool, object> onResult = null)
    {
    } 

    #endregion



    /// <summary>
    /// Параметры.
    /// </summary>
    public ParseSettings Settings
    {
      get;
      // Settings can be assigned only inside this class, and IsInitialized reads it directly.
      private set;
    }
  }
}
