/*
 * Serializable group of levels with its own name, locked and bought flags. Levels are looked up by
 * name, taking the first match, or by array index with a range check, and the Open, Buy and Passed
 * helpers set the matching level's flag, doing nothing when no level matches. The star and level
 * counts are derived from the array on each read and marked JsonIgnore so they stay out of JSON.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  [System.Serializable]
  public class FieldPack
  {
    [SerializeField]
    private string m_name;
    [SerializeField]
    private bool m_isLocked;
    [SerializeField]
    private bool m_isBought;
    [SerializeField]
    private FieldLevel[] m_levels;

    public FieldPack(){ }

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
    [JsonIgnore]
    public int CountStars
    {
      get
      {
        if(m_levels == null)
        {
          return 0;
        }

        int count = 0;

        // Adds up each level's current stars, not their maximums; for levels with 1, 3 and 0 stars
        // the result is 4.
        for(int i = 0; i < m_levels.Length; i++)
        {
          count += m_levels[i].CountStars;
        }

        return count;
      } 
    }
    [JsonIgnore]
    public int CountLevels
    {
      get
      {
        if(m_levels == null)
        {
          return 0;
        }

        return m_levels.Length;
      } 
    }
    public FieldLevel[] Levels
    {
      set { m_levels = value; }
      get { return m_levels; }
    }
    #endregion

    public FieldLevel GetLevel(string name)
    {
      if(m_levels == null)
      {
        return null;
      }

      // Linear search; with duplicate names only the first level is returned by this method.
      foreach(FieldLevel level in m_levels)
      {
        if(level.Name == name)
        {
          return level;
        }
      }

      return null;
    }
    public FieldLevel GetLevel(int id)
    {
      if(m_levels == null)
      {
        return null;
      }

      // Rejects ids outside 0 to CountLevels - 1, so -1 or Length gives null instead of an index
      // exception.
      if(CountLevels <= id || id < 0)
      {
        return null;
      }

      return m_levels[id];
    }
    public void OpenLevel(string name, bool is_open)
    {
      FieldLevel level = GetLevel(name);

      if(level != null)
      {
        // Opening means unlocking, so the flag is stored inverted: is_open true sets IsLocked
        // false.
        level.IsLocked = !is_open;
      }
    }
    public void OpenLevel(int id, bool is_open)
    {
      FieldLevel level = GetLevel(id);

      if(level != null)
      {
        level.IsLocked = !is_open;
      }
    }
    public void BuyLevel(string name, bool is_buy)
    {
      FieldLevel level = GetLevel(name);

      if(level != null)
      {
        level.IsBought = is_buy;
      }
    }
    public void BuyLevel(int id, bool is_buy)
    {
      FieldLevel level = GetLevel(id);

      if(level != null)
      {
        level.IsBought = is_buy;
      }
    }
    public void PassedLevel(string name, bool is_passed)
    {
      FieldLevel level = GetLevel(name);

      if(level != null)
      {
        level.IsPassed = is_passed;
      }
    }
    public void PassedLevel(int id, bool is_passed)
    {
      FieldLevel level = GetLevel(id);

      if(level != null)
      {
        level.IsPassed = is_passed;
      }
    }
  }
}
