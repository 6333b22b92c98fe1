/*
 * A float profile field kept within 0 to 1: the Value setter clamps each assignment with
 * Mathf.Clamp01 and raises OnChange only when the clamped result differs from the stored value.
 * The Range attribute only limits the inspector slider.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  [JsonConverter(typeof(FieldFloatOneConverter))]
  public class FieldFloatOne : FieldBase
  {
    #region SERIALIZE FIELDS
    [SerializeField]
    [Range(0.0f, 1.0f)]
    private float m_value;
    #endregion

    #region EVENTS
    public Core.EventFloat OnChange;
    #endregion

    public FieldFloatOne()
    {
    }

    #region PROPERTIES
    public float Value
    {
      set
      {
        // The equality check runs on the clamped value, so 1.7 over a stored 1 is no change.
        if(m_value == Mathf.Clamp01(value))
        {
          return;
        }

        // For example, assigning -0.4 stores 0 and passes 0 to listeners.
        m_value = Mathf.Clamp01(value);
        OnChange.Invoke(m_value);
      }
      get { return m_value; }
    }
    #endregion

    #region FieldBase FUNCTIONS
    public override FieldBaseConverter GetConverter()
    {
      return new FieldFloatOneConverter();
    }
    #endregion
  }
}
