/*
 * A profile field that holds an array of packs and forwards operations to them: packs are found by
 * name, first match, or by index with a range check, and the helpers lock, buy, count stars or
 * fetch levels of the pack found. A missing pack makes setters do nothing, star counts return 0
 * and level lookups return null. The attribute and GetConverter both use
 * JsonConverterFieldPackList.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  [JsonConverter(typeof(JsonConverterFieldPackList))]
  public class FieldPacksList : FieldBase
  {
    [SerializeField]
    private FieldPack[] m_packs = new FieldPack[0];

    public FieldPacksList()
    {
    }

    #region PROPERTIES
    public int CountPacks
    {
      get
      {
        if(m_packs == null)
        {
          return 0;
        }

        return m_packs.Length;
      } 
    }
    public FieldPack[] Packs
    {
      set { m_packs = value; }
      get { return m_packs; }
    }
    #endregion
    
    public FieldPack GetPack(string name)
    {
      if(m_packs == null)
      {
        return null;
      }

      foreach(FieldPack pack in m_packs)
      {
        if(pack.Name == name)
        {
          return pack;
        }
      }

      return null;
    }
    public FieldPack GetPack(int id)
    {
      if(m_packs == null)
      {
        return null;
      }

      if(CountPacks <= id || id < 0)
      {
        return null;
      }

      return m_packs[id];
    }
    public void OpenPack(string name, bool is_open)
    {
      FieldPack pack = GetPack(name);

      if(pack != null)
      {
        // Stored inverted: opening a pack clears IsLocked.
        pack.IsLocked = !is_open;
      }
    }
    public void OpenPack(int id, bool is_open)
    {
      FieldPack pack = GetPack(id);

      if(pack != null)
      {
        pack.IsLocked = !is_open;
      }
    }
    public void BuyPack(string name, bool is_buy)
    {
      FieldPack pack = GetPack(name);

      if(pack != null)
      {
        pack.IsBought = is_buy;
      }
    }
    public void BuyPack(int id, bool is_buy)
    {
      FieldPack pack = GetPack(id);

      if(pack != null)
      {
        pack.IsBought = is_buy;
      }
    }
    public int GetCountStars(string name)
    {
      FieldPack pack = GetPack(name);

      if(pack != null)
      {
        return pack.CountStars;
      }

      // 0 comes back both for an unknown pack and for a pack with no stars, so the result alone
      // does not tell these apart.
      return 0;
    }
    public int GetCountStars(int id)
    {
      FieldPack pack = GetPack(id);

      if(pack != null)
      {
        return pack.CountStars;
      }

      return 0;
    }
    public FieldLevel[] GetLevels(string name)
    {
      FieldPack pack = GetPack(name);

      if(pack == null)
      {
        return null;
      }

      // Returns the pack's own array, so changes to its levels change the pack; it is null when
      // the pack has no levels set.
      return pack.Levels;
    }
    public FieldLevel[] GetLevels(int id)
    {
      FieldPack pack = GetPack(id);

      if(pack == null)
      {
        return null;
      }

      return pack.Levels;
    }

    public override FieldBaseConverter GetConverter()
    {
      return new JsonConverterFieldPackList();
    }
  }
}
