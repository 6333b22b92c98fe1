/*
 * Writes a FieldFloatOne's value as a bare JSON number and reads it back through the clamping
 * Value setter, so a saved 2.5 loads as 1 and a saved -1 loads as 0.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  public class FieldFloatOneConverter : FieldBaseConverter
  {
    public FieldFloatOneConverter()
    {
    }

    protected override void WriteAdditionData(JsonWriter writer, FieldBase target, JsonSerializer serializer)
    {
      FieldFloatOne field_float = target as FieldFloatOne;

      if(field_float == null) { return; }

      writer.WriteValue(field_float.Value);
    }
    protected override object ReadAdditionalData(JToken container, FieldBase target)
    {
      if(target is FieldFloatOne)
      {
        (target as FieldFloatOne).Value = (float)container;
        return target;
      }
      
      return null;
    }
  }
}
