/*
 * A string profile field; setting Value raises OnChange only when the new text differs from the
 * stored text, and both the attribute and GetConverter use FieldStringConverter.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  [JsonConverter(typeof(FieldStringConverter))]
  public class FieldString : FieldBase
  {
    #region SERIALIZE FIELDS
    [SerializeField]
    private string m_value;
    #endregion

    #region EVENTS
    public Core.EventString OnChange;
    #endregion

    public FieldString()
    {
    }

    #region PROPERTIES
    public string Value
    {
      set
      {
        // String == compares contents, so an equal string held in another instance raises no
        // event.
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
      return new FieldStringConverter();
    }
    #endregion
  }
}
