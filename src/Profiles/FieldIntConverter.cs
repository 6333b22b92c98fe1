/*
 * Writes a FieldInt's value as a bare JSON integer after the property name and reads it back with
 * an explicit int cast through the Value setter, so a changed value raises OnChange.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  public class FieldIntConverter : FieldBaseConverter
  {
    public FieldIntConverter()
    {
    }

    protected override void WriteAdditionData(JsonWriter writer, FieldBase target, JsonSerializer serializer)
    {
      FieldInt field_int = target as FieldInt;

      if(field_int == null) { return; }

      writer.WriteValue(field_int.Value);
    }
    protected override object ReadAdditionalData(JToken container, FieldBase target)
    {
      if(target is FieldInt)
      {
        (target as FieldInt).Value = (int)container;
        return target;
      }
      
      return null;
    }
  }
}
