/*
 * Plain serializable record for one level: name, locked, bought and passed flags, a star count
 * with its maximum, and free-form name/value string pairs. Only the star properties check their
 * input; the other setters store whatever they get, including null. The attribute routes JSON
 * through JsonConverterFieldLevel.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  [System.Serializable]
  [JsonConverter(typeof(JsonConverterFieldLevel))]
  public class FieldLevel
  {
    [System.Serializable]
    public class CustomField
    {
      [SerializeField]
      private string m_name = string.Empty;
      [SerializeField]
      private string m_value = string.Empty;

      public CustomField()
      {
        Name = string.Empty;
        Value = string.Empty;
      }

      public string Name
      {
        set { m_name = value; }
        get { return m_name; }
      }
      public string Value
      {
        set { m_value = value; }
        get { return m_value; }
      }
    }

    [SerializeField]
    private string m_name;
    [SerializeField]
    private bool m_isLocked;
    [SerializeField]
    private bool m_isBought;
    [SerializeField]
    private bool m_isPassed;
    [SerializeField]
    private int m_maxCountStars;
    [SerializeField]
    private int m_countStars;
    [SerializeField]
    private CustomField[] m_customFields = new CustomField[0];

    public FieldLevel()
    {
    }

    #region PROPERTIES
    public string Name
    {
      set { m_name = value; }
      get { return m_name; }
    }
    public bool IsLocked
    {
      set { m_isLocked = value; }
      get { return m_isLocked; }
    }
    public bool IsBought
    {
      set { m_isBought = value; }
      get { return m_isBought; }
    }
    public bool IsPassed
    {
      set { m_isPassed = value; }
      get { return m_isPassed; }
    }
    public CustomField[] CustomFields
    {
      set { m_customFields = value; }
      get { return m_customFields; }
    }
    public int MaxCountStars
    {
      set 
      {
        // Negative maximums are ignored and leave both counts unchanged.
        if(value < 0)
        {
          return;
        }

        m_maxCountStars = value;

        // Lowering the maximum pulls the current count down with it: with 3 of 3 stars, setting 2
        // leaves 2 of 2.
        if(value < m_countStars)
        {
          m_countStars = value;
        }
      }
      get { return m_maxCountStars; }
    }
    public int CountStars
    {
      set 
      {
        // Out-of-range values are dropped silently, so set MaxCountStars first: on a fresh level,
        // whose maximum is 0, setting 2 stars is ignored.
        if(value > m_maxCountStars || value < 0)
        {
          return;
        }

        m_countStars = value;
      }
      get { return m_countStars; }
    }
    #endregion
  }
}
