/*
 * Writes a FieldString's value as a JSON string after the property name and reads it back with an
 * explicit string cast through the Value setter, so changed text raises OnChange.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  public class FieldStringConverter : FieldBaseConverter
  {
    public FieldStringConverter()
    {
    }

    protected override void WriteAdditionData(JsonWriter writer, FieldBase target, JsonSerializer serializer)
    {
      FieldString field_string = target as FieldString;

      if(field_string == null) { return; }

      writer.WriteValue(field_string.Value);
    }
    protected override object ReadAdditionalData(JToken container, FieldBase target)
    {
      if(target is FieldString)
      {
        (target as FieldString).Value = (string)container;
        return target;
      }
      
      return null;
    }
  }
}
