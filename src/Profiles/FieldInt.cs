/*
 * An integer profile field; setting Value raises OnChange with the new value only when it differs
 * from the stored one, and both the attribute and GetConverter use FieldIntConverter.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  [JsonConverter(typeof(FieldIntConverter))]
  public class FieldInt : FieldBase
  {
    #region SERIALIZE FIELDS
    [SerializeField]
    private int m_value;
    #endregion

    #region EVENTS
    public Core.EventInt OnChange;
    #endregion

    public FieldInt()
    {
    }

    #region PROPERTIES
    public int Value
    {
      set
      {
        // Reassigning the current value, as a load of unchanged data does, raises no event.
        if(m_value == value)
        {
          return;
        }

        m_value = value;
        OnChange.Invoke(m_value);
      }
      get { return m_value; }
    }
    #endregion
    
    #region FieldBase FUNCTIONS
    public override FieldBaseConverter GetConverter()
    {
      return new FieldIntConverter();
    }
    #endregion
  }
}
