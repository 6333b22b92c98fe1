/*
 * A float profile field; setting Value raises OnChange with the new value only when it differs
 * from the stored one by exact float comparison, and both the attribute and GetConverter use
 * FieldFloatConverter.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  [JsonConverter(typeof(FieldFloatConverter))]
  public class FieldFloat : FieldBase
  {
    #region SERIALIZE FIELDS
    [SerializeField]
    private float m_value;
    #endregion

    #region EVENTS
    public Core.EventFloat OnChange;
    #endregion

    public FieldFloat()
    {
    }

    #region PROPERTIES
    public float Value
    {
      set
      {
        // Values that differ by any amount, however small, count as a change.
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
      return new FieldFloatConverter();
    }
    #endregion
  }
}
