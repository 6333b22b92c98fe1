/*
 * Writes a FieldBool's value as a bare JSON boolean after the property name and reads it back
 * through the Value setter, so a load that changes the value raises OnChange.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  public class FieldBoolConverter : FieldBaseConverter
  {
    public FieldBoolConverter()
    {
    }

    protected override void WriteAdditionData(JsonWriter writer, FieldBase target, JsonSerializer serializer)
    {
      FieldBool field_bool = target as FieldBool;

      if(field_bool == null) { return; }

      writer.WriteValue(field_bool.Value);
    }
    protected override object ReadAdditionalData(JToken container, FieldBase target)
    {
      if(target is FieldBool)
      {
        (target as FieldBool).Value = (bool)container;
        return target;
      }
      
      return null;
    }
  }
}
