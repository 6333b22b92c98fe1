/*
 * Writes a FieldVector2 as an object with x and y numbers and reads the same shape back into a new
 * vector.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  public class FieldVector2Converter : FieldBaseConverter
  {
    public FieldVector2Converter()
    {
    }

    protected override void WriteAdditionData(JsonWriter writer, FieldBase target, JsonSerializer serializer)
    {
      FieldVector2 field_vector2 = target as FieldVector2;

      if(field_vector2 == null) { return; }

      writer.WriteStartObject();

        writer.WritePropertyName("x");
        writer.WriteValue(field_vector2.X);
        
        writer.WritePropertyName("y");
        writer.WriteValue(field_vector2.Y);

      writer.WriteEndObject();
    }

    protected override object ReadAdditionalData(JToken container, FieldBase target)
    {
      if(target is FieldVector2)
      {
        JObject jObject = container as JObject;
        FieldVector2 field_vector2 = target as FieldVector2;

        // A missing x or y returns null before the field is changed, and ManagerConverter takes
        // that null as a failed load.
        if(!jObject.TryGetValue("x", out container)) { return null; }
        float x = (float)container;

        if(!jObject.TryGetValue("y", out container)) { return null; }
        float y = (float)container;

        // Assigning the whole vector raises at most one OnChange instead of one per component.
        field_vector2.Value = new Vector2(x, y);

        return target;
      }
      
      return null;
    }
  }
}
