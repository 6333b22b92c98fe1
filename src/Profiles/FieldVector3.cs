/*
 * A Vector3 profile field settable whole or one component at a time; each setter writes into the
 * stored struct and raises OnChange with the full vector only when it changed, so setting X, Y and
 * Z separately can raise three events.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  [JsonConverter(typeof(FieldVector3Converter))]
  public class FieldVector3 : FieldBase
  {
    #region SERIALIZE FIELDS
    [SerializeField]
    private Vector3 m_value;
    #endregion

    #region EVENTS
    public Core.EventVector3 OnChange;
    #endregion

    public FieldVector3()
    {
    }

    #region PROPERTIES
    public Vector3 Value
    {
      set
      {
        // Unity's Vector3 == counts nearly equal vectors as equal, so a very small change through
        // Value is neither stored nor announced, while the component setters compare exactly.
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

    public float Z
    {
      set
      {
        if(m_value.z == value)
        {
          return;
        }

        m_value.z = value;
        OnChange.Invoke(m_value);
      }
      get { return m_value.z; }
    }
    #endregion
    
    #region FieldBase FUNCTIONS
    public override FieldBaseConverter GetConverter()
    {
      return new FieldVector3Converter();
    }
    #endregion
  }
}
