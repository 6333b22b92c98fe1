using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.WebServices
{
  /// <summary>
  /// Обертка для 'Unity Analytics'.
  /// </summary>
  public class UnityAnalyticsWrapper : Cyvatix.Core.SingletonGlobal<UnityAnalyticsWrapper>, IAnalytics, IInitialization
  {
    #region Методы (Unity)

    /// <summary>
    /// Выполняется в 'Awake'.
    /// </summary>
    protected override void OnAwaken()
    {
      // Keeps the singleton's object hidden and out of saved scenes.
      gameObject.hideFlags = HideFlags.HideAndDontSave;
    }

    #endregion



    #region Методы IAnalytics

    /// <summary>
    /// Выполняет логгирование.
    /// </summary>
    /// <param name="category">Категория.</param>
    /// <param name="action">Действие.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void LogEvent(string category, string action, Action<bool> onResult = null)
    {
    }

    /// <summary>
    /// Выполняет логгирование.
    /// </summary>
    /// <param name="category">Категория.</param>
    /// <param name="action">Действие.</param>
    /// <param name="parameters">Параметры.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void LogEvent(string category, string action, Dictionary<string, string> parameters, Action<bool> onResult = null)
    {
      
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
        // Always reports initialized, so a caller that checks first never calls Initialize.
        return true;
      }
    }

    /// <summary>
    /// Выполняет инициализацию.
    /// </summary>
    /// <param name="settings">Параметры.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void Initialize(ScriptableObject settings, Action<bool> onResult = null)
    {
      // Reports success whatever settings are passed, including null.
      if(onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Выполняет освобождение ресурсов.
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void Release(Action<bool> onResult = null)
    {
      if(onResult != null)
      {
        // Release always reports success and changes no state.
        onResult(true);
      }
    }

    #endregion
  }
}
