using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.WebServices
{
  /// <summary>
  /// Тестовая обертка.
  /// <remarks>Предназначена для тестирования, используется автоматически, когда среда собрана для компьютера.</remarks>
  /// </summary>
  public class TestWrapper : IAchievements, IAnalytics, IAuthenticate, IBanners, IConnection, IDatabase, IInitialization, IInterstitials, ILeaderboards, IOfferwall, IPurchase
  {
    #region Методы IAchievements

    /// <summary>
    /// Блокирует достижение.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void LockAchievement(string alias, Action<bool> onResult = null)
    {
      // The callback runs only when the matching Support flag is true and a callback was given.
      // When the flag is false, nothing is called, not even with false.
      if(SupportIAchievements && onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Разблокирует достижение.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void UnlockAchievement(string alias, Action<bool> onResult = null)
    {
      if(SupportIAchievements && onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Обновляет информацию о прогрессе выполнения достижения.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="progress">Значение прогресса.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void UpdateAchievementProgress(string alias, float progress, Action<bool> onResult = null)
    {
      if(SupportIAchievements && onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Отображает список достижений.
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void ShowAchievements(Action<bool> onResult = null)
    {
      if(SupportIAchievements && onResult != null)
      {
        onResult(true);
      }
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
      if(SupportIAnalytics && onResult != null)
      {
        onResult(true);
      }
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
      if(SupportIAnalytics && onResult != null)
      {
        onResult(true);
      }
    }

    #endregion



    #region Методы IAuthenticate

    /// <summary>
    /// Признак выполнения аутентификации пользователя.
    /// </summary>
    public bool IsAuthenticated
    {
      get
      {
        // Authentication is reported exactly as the SupportIAuthenticate flag says, whether or not
        // SignIn was ever called.
        return SupportIAuthenticate;
      }
    }

    /// <summary>
    /// Имя текущего пользователя.
    /// </summary>
    public string UserName
    {
      get
      {
        // Returns a fixed name whatever sign-in or sign-up was attempted.
        return "TestUser";
      }
    }

    /// <summary>
    /// Выполняет регистрацию нового пользователя.
    /// </summary>
    /// <param name="userName">Имя пользователя.</param>
    /// <param name="password">Пароль.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void SignUp(string userName, string password, Action<bool> onResult = null)
    {
      if(SupportIAuthenticate && onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Выполняет вход в учетную запись пользователя.
    /// </summary>
    /// <param name="userName">Имя пользователя.</param>
    /// <param name="password">Пароль.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void SignIn(string userName, string password, Action<bool> onResult = null)
    {
      if(SupportIAuthenticate && onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Выполняет выход из учетной записи пользователя.
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void SignOut(Action<bool> onResult = null)
    {
      if(SupportIAuthenticate && onResult != null)
      {
        onResult(true);
      }
    }

    #endregion



    #region Методы IBanner

    /// <summary>
    /// Признак отображения баннера.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <returns>Результат выполнения функции.</returns>
    public bool IsBannerShowed(string alias)
    {
      // Always true, whatever the alias and the SupportIBanners flag.
      return true;
    }

    /// <summary>
    /// Показывает баннер.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void ShowBanner(string alias, Action<bool> onResult = null)
    {
      if(SupportIBanners && onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Скрывает баннер.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void HideBanner(string alias, Action<bool> onResult = null)
    {
      if(SupportIBanners && onResult != null)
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
      get
      {
        // Always connected, whatever the SupportIConnection flag.
        return true;
      }
    }

    /// <summary>
    /// Выполняет подключение.
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void Connect(Action<bool> onResult = null)
    {
      if(SupportIConnection && onResult != null)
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
      if(SupportIConnection && onResult != null)
      {
        onResult(true);
      }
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
      if(SupportIDatabase && onResult != null)
		{
        onResult(true);
      }
    }

    /// <summary>
    /// Изменяет записи.
    /// </summary>
    /// <param name="requestData">Параметры.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void UpdateRows(object requestData, Action<bool> onResult = null)
    {
      if(SupportIDatabase && onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Удаляет записи.
    /// </summary>
    /// <param name="requestData">Параметры.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void DeleteRows(object requestData, Action<bool> onResult = null)
    {
      if(SupportIDatabase && onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Извлекает записи.
    /// </summary>
    /// <param name="requestData">Параметры.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void SelectRows(object requestData, Action<bool, object> onResult = null)
    {
      if(SupportIDatabase && onResult != null)
      {
        // The result passed back is a new empty object, not real rows.
        onResult(true, new object());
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
        // Always reports initialized, so callers that check this first never call Initialize on
        // the stub.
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
      if(SupportIInitialization && onResult != null)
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
      if(SupportIInitialization && onResult != null)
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
      // Always reports loaded, whatever the alias and the flag.
      return true;
    }

    /// <summary>
    /// Выполняет загрузку полноэкранной рекламы.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void LoadInterstitial(string alias, Action<bool> onResult = null)
    {
      if(SupportIInterstitials && onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Показывает полноэкранную рекламу.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void ShowInterstitial(string alias, Action<bool> onResult = null)
    {
      if(SupportIInterstitials && onResult != null)
      {
        onResult(true);
      }
    }

    #endregion

    #region Методы ILeaderboards

    /// <summary>
    /// Заполняет таблицу результатов.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="points">Количество очков.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void ReportLeaderboardPoints(string alias, uint points, Action<bool> onResult = null)
    {
      if(SupportILeaderboards && onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Отображает таблицу результатов.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void ShowLeaderboard(string alias, Action<bool> onResult = null)
    {
      if(SupportILeaderboards && onResult != null)
      {
        onResult(true);
      }
    }

    #endregion

    #region Методы IOfferWall

    /// <summary>
    /// Отображает список предложений по получению различных наград,
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void ShowOfferwall(Action<bool> onResult = null)
    {
      if(SupportIOfferwall && onResult != null)
      {
        onResult(true);
      }
    }

    #endregion



    #region Методы IPurchase

    /// <summary>
    /// Выполняет запрос списка продуктов.
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void RequestProducts(Action<bool, HashSet<string>> onResult = null)
    {
      if(SupportIPurchase && onResult != null)
      {
        // Reports success with an empty product set.
        onResult(true, new HashSet<string>());
      }
    }

    /// <summary>
    /// Выполняет покупку продукта.
    /// </summary>
    /// <param name="alias">Псевдоним.</param>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void PurchaseProduct(string alias, Action<bool> onResult = null)
    {
      if(SupportIPurchase && onResult != null)
      {
        onResult(true);
      }
    }

    /// <summary>
    /// Выполняет восстановление совершенных покупок.
    /// </summary>
    /// <param name="onResult">Функция обратного вызова.</param>
    public void RestorePurchases(Action<bool, HashSet<string>> onResult = null)
    {
      if(SupportIPurchase && onResult != null)
      {
        // Restore reports success with no restored products.
        onResult(true, new HashSet<string>());
      }
    }

    /// <summary>
    /// Every Support flag defaults to false, so a fresh instance invokes no callbacks at all until
    /// the flags are set.
    /// </summary>
    public bool SupportIAchievements
    {
		get;
		set;
    }

    public bool SupportIAnalytics
    {
      get;
		set;
    }

    public bool SupportIAuthenticate
    {
		get;
		set;
    }

    public bool SupportIBanners
    {
		get;
		set;
    }

    public bool SupportIConnection
    {
		get;
		set;
    }

    public bool SupportIDatabase
    {
		get;
		set;
    }

    public bool SupportIInitialization
    {
		get;
		set;
    }

    public bool SupportIInterstitials
    {
		get;
		set;
    }

    public bool SupportILeaderboards
    {
		get;
		set;
    }

    public bool SupportIOfferwall
    {
		get;
		set;
    }

    public bool SupportIPurchase
    {
		get;
		set;
    }

	#endregion
  }
}
