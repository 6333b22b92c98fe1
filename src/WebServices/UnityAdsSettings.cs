using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.WebServices
{
  /// <summary>
  /// Параметры для 'Unity Ads'.
  /// </summary>
  public class UnityAdsSettings : ScriptableObject
  {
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

      /// <summary>
      /// Идентификатор зоны.
      /// </summary>
      [Tooltip("Идентификатор зоны.")]
      [SerializeField]
      public string m_zoneId = string.Empty;
    }



    /// <summary>
    /// Идентификатор игры.
    /// </summary>
    [Tooltip("Идентификатор игры.")]
    [SerializeField]
    public string m_gameID = string.Empty;

    /// <summary>
    /// Список полноэкранной рекламы.
    /// </summary>
    [Tooltip("Список полноэкранной рекламы.")]
    [HideInInspector]
    [SerializeField]
    public List<Interstitial> m_interstitials = new List<Interstitial>();
  }
}
