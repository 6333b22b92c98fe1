/*
 * A Rect profile field that can be set whole or one component at a time. Each setter writes
 * straight into the stored struct, compares with exact equality and raises OnChange with the
 * complete rect only when something changed. Setting X and then Y therefore raises two events,
 * each with the rect as it stands at that moment.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  [JsonConverter(typeof(FieldRectConverter))]
  public class FieldRect : FieldBase
  {
    #region SERIALIZE FIELDS
    [SerializeField]
    private Rect m_value;
    #endregion

    #region EVENTS
    public Core.EventRect OnChange;
    #endregion

    public FieldRect()
    {
    }

    #region PROPERTIES
    public Rect Value
    {
      set
      {
        if(m_value == value)
        {
          return;
        }

        m_value = value;
        OnChange.Invoke(m_value);
      }
      get { return m_value; }
    }
    
    public float X
    {
      set
      {
        if(m_value.x == value)
        {
          return;
        }

        // Assigning one member works because m_value is a field; a struct obtained through a
        // property could not be changed this way.
        m_value.x = value;
        OnChange.Invoke(m_value);
      }
      get { return m_value.x; }
    }

    public float Y
    {
      set
      {
        if(m_value.y == value)
        {
          return;
        }

        m_value.y = value;
        OnChange.Invoke(m_value);
      }
      get { return m_value.y; }
    }

    public float Width
    {
      set
      {
        if(m_value.width == value)
        {
          return;
        }

        m_value.width = value;
        OnChange.Invoke(m_value);
      }
      get { return m_value.width; }
    }

    public float Height
    {
      set
      {
        if(m_value.height == value)
        {
          return;
        }

        m_value.height = value;
        OnChange.Invoke(m_value);
      }
      get { return m_value.height; }
    }
    #endregion
    
    #region FieldBase FUNCTIONS
    public override FieldBaseConverter GetConverter()
    {
      return new FieldRectConverter();
    }
    #endregion
  }
}
