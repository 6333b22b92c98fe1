using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.WebServices
{
  /// <summary>
  /// Параметры для 'iAd'.
  /// </summary>
  public class iAdSettings : ScriptableObject
  {
    #region Вложенные типы

    /// <summary>
    /// Баннер.
    /// </summary>
    [Serializable]
    public class Banner
    {
      /// <summary>
      /// Расположение.
      /// </summary>
      [Tooltip("Расположение.")]
      [SerializeField]
      public iAdWrapper.BannerLayout m_layout;

      /// <summary>
      /// Псевдоним.
      /// </summary>
      [Tooltip("Псевдоним.")]
      [SerializeField]
      public string m_alias = string.Empty;
    }

    /// <summary>
    /// Полноэкранная реклама
    /// </summary>
    [Serializable]
    public class Interstitial
    {
      /// <summary>
      /// Псевдоним.
      /// </summary>
      [Tooltip("Псевдоним.")]
      [SerializeField]
      public string m_alias = string.Empty;
    }

    #endregion



    /// <summary>
    /// Список баннеров.
    /// </summary>
    [Tooltip("Список баннеров.")]
    [HideInInspector]
    [SerializeField]
    public List<Banner> m_banners = new List<Banner>();

    /// <summary>
    /// Список полноэкранной рекламы.
    /// </summary>
    [Tooltip("Список полноэкранной рекламы.")]
    [HideInInspector]
    [SerializeField]
    public List<Interstitial> m_interstitials = new List<Interstitial>();
  }
}
