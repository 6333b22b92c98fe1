/*
 * Writes a FieldVector4 as an object with x, y, z and w numbers and reads that shape back into one
 * new vector.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  public class FieldVector4Converter : FieldBaseConverter
  {
    public FieldVector4Converter()
    {
    }

    protected override void WriteAdditionData(JsonWriter writer, FieldBase target, JsonSerializer serializer)
    {
      FieldVector4 field_vector4 = target as FieldVector4;

      if(field_vector4 == null) { return; }

      writer.WriteStartObject();

        writer.WritePropertyName("x");
        writer.WriteValue(field_vector4.X);
        
        writer.WritePropertyName("y");
        writer.WriteValue(field_vector4.Y);

        writer.WritePropertyName("z");
        writer.WriteValue(field_vector4.Z);
        
        writer.WritePropertyName("w");
        writer.WriteValue(field_vector4.W);

      writer.WriteEndObject();
    }

    protected override object ReadAdditionalData(JToken container, FieldBase target)
    {
      if(target is FieldVector4)
      {
        JObject jObject = container as JObject;
        FieldVector4 field_vector4 = target as FieldVector4;

        // Keys are checked in order x, y, z, w; the first missing one returns null before the
        // field changes, so incomplete data leaves the vector as it was.
        if(!jObject.TryGetValue("x", out container)) { return null; }
        float x = (float)container;

        if(!jObject.TryGetValue("y", out container)) { return null; }
        float y = (float)container;

        if(!jObject.TryGetValue("z", out container)) { return null; }
        float z = (float)container;

        if(!jObject.TryGetValue("w", out container)) { return null; }
        float w = (float)container;

        // Assigning the whole vector raises at most one OnChange rather than one per component,
        // and none if Unity's == finds it equal to the stored one.
        field_vector4.Value = new Vector4(x, y, z, w);

        return target;
      }
      
      return null;
    }
  }
}
