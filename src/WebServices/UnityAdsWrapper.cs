using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Cyvatix.WebServices
{
  /// <summary>
  /// Обертка для 'Unity Ads'.
  /// </summary>
  public class UnityAdsWrapper : Cyvatix.Core.SingletonGlobal<UnityAdsWrapper>, IConnection, IInitialization, IInterstitials
  {
    #region Вложенные типы

    /// <summary>
    /// Обертка для полноэкранной рекламы.
    /// </summary>
    private class InterstitialWrapper
    {
      /// <summary>
      /// Время ожидания загрузки (в секундах).
      /// </summary>
      private const float LoadingTimeout = 60f;



      #region Конструкторы
      
      /// <summary>
      /// Конструктор.
      /// </summary>
      /// <param name="coroutineHost">Игровой объект.</param>
      /// <param name="settings">Параметры.</param>
      public InterstitialWrapper(MonoBehaviour coroutineHost, UnityAdsSettings.Interstitial settings)
      {
        // The host MonoBehaviour runs this wrapper's load coroutine. If the host is destroyed, a
        // pending wait stops with it.
        CoroutineHost = coroutineHost;
        Settings = settings;
      }

      #endregion



      #region Методы

      /// <summary>
      /// Выполняет загрузку полноэкранной рекламы.
      /// </summary>
      /// <param name="onResult">Функция обратного вызова.</param>
      public void Load(Action<bool> onResult)
      {
        // An ad that is already ready reports success at once. A call made while a wait is already
        // running starts no second wait and hears that wait's result.
        if(IsLoaded)
        {
          Cyvatix.Core.Log.Info("Полноэкранная реклама с псевдонимом '{0}' загружена.", Settings.m_alias);
          if(onResult != null)
          {
            onResult(true);
          }
        }
        else
        {
          OnLoadResult += onResult;
          if(LoadCoroutine == null)
          {
            LoadCoroutine = CoroutineHost.StartCoroutine(WaitForLoad());
          }
        }
      }

      /// <summary>
      /// Показывает полноэкранную рекламу.
      /// </summary>
      /// <param name="onResult">Функция обратного вызова.</param>
      public void Show(Action<bool> onResult = null)
      {
        if(IsLoaded)
        {
          var showOptions = new ShowOptions()
          {
            resultCallback = showResult =>
            {
              // The reward is granted from the SDK's show result, separately from the onResult of
              // Show.
              switch(showResult)
              {
              // A failed view grants no reward.
              case ShowResult.Failed:
                break;
              case ShowResult.Skipped:
                // A skipped view grants reward 0 and a finished view grants 1.
                WebServiceUtils.RewardEarned(0);
                break;
              case ShowResult.Finished:
                WebServiceUtils.RewardEarned(1);
                break;
              }
            }
          };
          // An empty zone id is passed as null, which selects the SDK's default placement. The
          // same rule applies in IsLoaded.
          if(string.IsNullOrEmpty(Settings.m_zoneId))
          {
            Advertisement.Show(null, showOptions);
          }
          else
          {
            Advertisement.Show(Settings.m_zoneId, showOptions);
          }
          // onResult(true) means only that the show was started. The viewing outcome arrives
          // later, through resultCallback.
          if(onResult != null)
          {
            onResult(true);
          }
        }
        else
        {
          Cyvatix.Core.Log.Warning("Полноэкранная реклама с псевдонимом '{0}' не загружена.", Settings.m_alias);
          if(onResult != null)
          {
            onResult(false);
          }
        }
      }

      #endregion



      #region Корутины

      /// <summary>
      /// Корутина выполняет загрузку полноэкранной рекламы.
      /// </summary>
      /// <returns>Результат выполнения функции.</returns>
      private IEnumerator WaitForLoad()
      {
        // The timeout is measured in Time.time, which is scaled game time, so time spent paused
        // does not count toward the 60 seconds.
        var startTime = Time.time;
        // Readiness is polled once per frame until LoadingTimeout (60 s) has passed.
        while(Time.time - startTime < LoadingTimeout)
        {
          if(IsLoaded)
          {
            Cyvatix.Core.Log.Info("Полноэкранная реклама с псевдонимом '{0}' загружена.", Settings.m_alias);
            // Clearing the handle and the waiting callers on either exit, before they hear the
            // result, lets a later Load start a new wait.
            var onLoaded = OnLoadResult;
            OnLoadResult = null;
            LoadCoroutine = null;
            if(onLoaded != null)
            {
              onLoaded(true);
            }
            yield break;
          }
          yield return null;
        }
        Cyvatix.Core.Log.Warning("Истекло время ожидания загрузки полноэкранной рекламы с псевдонимом '{0}'.", Settings.m_alias);
        var onResult = OnLoadResult;
        OnLoadResult = null;
        LoadCoroutine = null;
        if(onResult != null)
        {
          onResult(false);
        }
      }

      #endregion



      #region Свойства

      /// <summary>
      /// Признак загруженности полноэкранной рекламы.
      /// </summary>
      public bool IsLoaded
      {
        get
        {
          if(string.IsNullOrEmpty(Settings.m_zoneId))
          {
            return Advertisement.IsReady(null);
          }
          else
          {
            return Advertisement.IsReady(Settings.m_zoneId);
          }
        }
      }

      private MonoBehaviour CoroutineHost
      {
        get;
        set;
      }

      private UnityAdsSettings.Interstitial Settings
      {
        get;
        set;
      }

      private Coroutine LoadCoroutine
      {
        get;
        set;
      }

      /// <summary>
      /// Функции обратного вызова, ожидающие загрузку.
      /// </summary>
      private Action<bool> OnLoadResult
      {
        get;
        set;
      }

      #endregion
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
      // Release runs only while settings are set, so destroying the object before initialization
      // logs nothing.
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
      // Checks run in this order: null argument, already initialized, platform support, settings
      // type. Each failure reports false and leaves Settings unchanged.
      if(settings == null)
      {
        Cyvatix.Core.Log.Error("Параметр 'settings' равен 'null'.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      if(IsInitialized)
      {
        Cyvatix.Core.Log.Warning("Инициализация уже была выполнена.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      // Settings are not stored on an unsupported platform, so the wrapper stays uninitialized
      // there.
      if(!Advertisement.isSupported)
      {
        Cyvatix.Core.Log.Error("Реклама не поддерживается.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      // An object of another ScriptableObject type casts to null, which leaves IsInitialized
      // false.
      Settings = settings as UnityAdsSettings;
      if(Settings == null)
      {
        Cyvatix.Core.Log.Error("Не удалось преобразовать параметр 'settings' к требуемому типу.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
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
      if(!IsInitialized)
      {
        Cyvatix.Core.Log.Warning("Инициализация не была выполнена.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      // Disconnects before clearing Settings, because Connect and the interstitial calls read
      // Settings while connected.
      if(IsConnected)
      {
        Cyvatix.Core.Log.Info("Будет выполнено отключение.");
        Disconnect();
      }
      // Clearing Settings is what makes IsInitialized false. The wrappers keep the old settings'
      // entries, so they are dropped too.
      Settings = null;
      InterstitialWrappers.Clear();
      if(onResult != null)
      {
        onResult(true);
      }
    }

    #endregion



    #region Методы IConnection

    /// <summary>
    /// Признак выполнения подключения.
    /// </summary>
    public bool IsConnected
    {
      get;
      private set;
    }

    /// <summary>
    /// Выполняет подключение.
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void Connect(Action<bool> onResult = null)
    {
      if(!IsInitialized)
      {
        Cyvatix.Core.Log.Warning("Инициализация не была выполнена.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      if(IsConnected)
      {
        Cyvatix.Core.Log.Warning("Подключение уже было выполнено.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      // Without network reachability, the SDK is not initialized and the wrapper stays
      // disconnected.
      if(Application.internetReachability == NetworkReachability.NotReachable)
      {
        Cyvatix.Core.Log.Error("Сеть не доступна.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      // Initializes the SDK with the configured game id, with test mode off.
      Advertisement.Initialize(Settings.m_gameID, false);
      IsConnected = true;
      if(onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Выполняет отключение.
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void Disconnect(Action<bool> onResult = null)
    {
      if(!IsConnected)
      {
        Cyvatix.Core.Log.Warning("Подключение не было выполнено.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      // Only the flag is cleared. No SDK call is made here.
      IsConnected = false;
      if(onResult != null)
      {
        onResult(true);
      }
    }

    #endregion



    #region Методы IInterstitials

    /// <summary>
    /// Признак загруженности полноэкранной рекламы,
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <returns>Результат выполнения функции.</returns>
    public bool IsInterstitialLoaded(string alias)
    {
      if(alias == null)
      {
        Cyvatix.Core.Log.Error("Параметр 'alias' равен 'null'.");
        return false;
      }
      if(!IsConnected)
      {
        Cyvatix.Core.Log.Error("Подключение не было выполнено.");
        return false;
      }
      // Find returns the first entry with the alias, so later duplicates are ignored.
      var settings = Settings.m_interstitials.Find(interstitial => interstitial.m_alias == alias);
      if(settings == null)
      {
        Cyvatix.Core.Log.Warning("Настройки полноэкранной рекламы с псевдонимом '{0}' не найдены.", alias);
        return false;
      }
      // A wrapper exists only after LoadInterstitial has been called for this alias, so an alias
      // that has not been loaded reports false.
      if(InterstitialWrappers.ContainsKey(alias))
      {
        return InterstitialWrappers[alias].IsLoaded;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Выполняет загрузку полноэкранной рекламы.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void LoadInterstitial(string alias, Action<bool> onResult = null)
    {
      if(alias == null)
      {
        Cyvatix.Core.Log.Error("Параметр 'alias' равен 'null'.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      if(!IsConnected)
      {
        Cyvatix.Core.Log.Error("Подключение не было выполнено.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      // One wrapper is created per alias and reused until Release. It keeps the settings entry
      // it was created with.
      if(!InterstitialWrappers.ContainsKey(alias))
      {
        var settings = Settings.m_interstitials.Find(interstitial => interstitial.m_alias == alias);
        if(settings == null)
        {
          Cyvatix.Core.Log.Warning("Настройки полноэкранной рекламы с псевдонимом '{0}' не найдены.", alias);
          if(onResult != null)
          {
            onResult(false);
          }
          return;
        }
        var wrapper = new InterstitialWrapper(this, settings);
        InterstitialWrappers.Add(alias, wrapper);
      }
      InterstitialWrappers[alias].Load(onResult);
    }

    /// <summary>
    /// Выполняет показ полноэкранной рекламы.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void ShowInterstitial(string alias, Action<bool> onResult = null)
    {
      if(alias == null)
      {
        Cyvatix.Core.Log.Error("Параметр 'alias' равен 'null'.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      if(!IsConnected)
      {
        Cyvatix.Core.Log.Error("Подключение не было выполнено.");
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      // Showing requires an earlier LoadInterstitial for the alias, even if the SDK is already
      // ready.
      if(!InterstitialWrappers.ContainsKey(alias))
      {
        Cyvatix.Core.Log.Warning("Полноэкранная реклама с псевдонимом '{0}' не загружена.", alias);
        if(onResult != null)
        {
          onResult(false);
        }
        return;
      }
      InterstitialWrappers[alias].Show(onResult);
    }

    #endregion



    /// <summary>
    /// Параметры.
    /// </summary>
    public UnityAdsSettings Settings
    {
      get;
      private set;
    }

    private Dictionary<string, InterstitialWrapper> InterstitialWrappers
    {
      get
      {
        return m_interstitialWrappers;
      }
    }



    /// <summary>
    /// The per-alias cache is cleared by Release, not by Disconnect.
    /// </summary>
    private Dictionary<string, InterstitialWrapper> m_interstitialWrappers = new Dictionary<string, InterstitialWrapper>();
  }
}
