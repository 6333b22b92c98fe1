/*
 * Writes a FieldFloat's value as a bare JSON number after the property name and reads it back
 * through the Value setter; the explicit cast also accepts a JSON integer, so 3 loads as 3f.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  public class FieldFloatConverter : FieldBaseConverter
  {
    public FieldFloatConverter()
    {
    }

    protected override void WriteAdditionData(JsonWriter writer, FieldBase target, JsonSerializer serializer)
    {
      FieldFloat field_float = target as FieldFloat;

      if(field_float == null) { return; }

      writer.WriteValue(field_float.Value);
    }
    protected override object ReadAdditionalData(JToken container, FieldBase target)
    {
      if(target is FieldFloat)
      {
        (target as FieldFloat).Value = (float)container;
        return target;
      }
      
      return null;
    }
  }
}
