using System;
using UnityEngine;

namespace Cyvatix.WebServices
{
  /// <summary>
  /// Обертка для 'iOS Ads'
  /// </summary>
  public class iAdWrapper : Cyvatix.Core.SingletonGlobal<iAdWrapper>, IBanners, IInitialization, IInterstitials
  {
    #region Типы

    /// <summary>
    /// Расположение баннера.
    /// </summary>
    public enum BannerLayout
    {
      /// <summary>
      /// Вверху.
      /// </summary>
      TOP,

      /// <summary>
      /// Внизу.
      /// </summary>
      BOTTOM,
    }

    #endregion



    #region Методы (Unity)

    /// <summary>
    /// Выполняется в 'Awake'.
    /// </summary>
    protected override void OnAwaken()
    {
      // Keeps the singleton's object hidden and out of saved scenes.
      gameObject.hideFlags = HideFlags.HideAndDontSave;
    }

    /// <summary>
    /// Выполняется в 'OnDestroy'.
    /// </summary>
    protected override void OnDestroyed()
    {
      // Release is attempted only while settings are set.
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
        // Initialization state follows Settings alone.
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

    #region Методы IBanners

    /// <summary>
    /// Признак отображения баннера.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <returns>Результат выполнения функции.</returns>
    public bool IsBannerShowed(string alias)
    {
      // Always reports that no banner is shown.
      return false;
    }

    /// <summary>
    /// Показывает баннер.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void ShowBanner(string alias, Action<bool> onResult = null)
    {
    }

    /// <summary>
    /// Скрывает баннер.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void HideBanner(string alias, Action<bool> onResult = null)
    {
    }

    #endregion
    #region Методы IInterstitials

    /// <summary>
    /// Признак загруженности полноэкранной рекламы.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <returns>Результат выполнения функции.</returns>
    public bool IsInterstitialLoaded(string alias)
    {
      // Always reports that the ad is not loaded.
      return false;
    }

    /// <summary>
    /// Выполняет загрузку полноэкранной рекламы.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void LoadInterstitial(string alias, Action<bool> onResult = null)
    {
    }

    /// <summary>
    /// Показывает полноэкранную рекламу.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void ShowInterstitial(string alias, Action<bool> onResult = null)
    {
    }

    #endregion



    /// <summary>
    /// Параметры.
    /// </summary>
    public iAdSettings Settings
    {
      get;
      // Settings can be assigned only inside this class.
      private set;
    }
  }
}
