/*
 * A boolean profile field; setting Value raises OnChange with the new value only when it differs
 * from the stored one, and both the attribute and GetConverter use FieldBoolConverter.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  [JsonConverter(typeof(FieldBoolConverter))]
  public class FieldBool : FieldBase
  {
    #region SERIALIZE FIELDS
    [SerializeField]
    private bool m_value;
    #endregion

    #region EVENTS
    public Core.EventBool OnChange;
    #endregion

    public FieldBool()
    {
    }

    #region PROPERTIES
    public bool Value
    {
      set
      {
        // Reassigning the same value, as a load of unchanged data does, raises no event.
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
      return new FieldBoolConverter();
    }
    #endregion
  }
}
