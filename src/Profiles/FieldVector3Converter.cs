/*
 * Writes a FieldVector3 as an object with x, y and z numbers and reads that shape back, needing
 * all three keys.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  public class FieldVector3Converter : FieldBaseConverter
  {
    public FieldVector3Converter()
    {
    }

    protected override void WriteAdditionData(JsonWriter writer, FieldBase target, JsonSerializer serializer)
    {
      FieldVector3 field_vector3 = target as FieldVector3;

      if(field_vector3 == null) { return; }

      writer.WriteStartObject();

        writer.WritePropertyName("x");
        writer.WriteValue(field_vector3.X);
        
        writer.WritePropertyName("y");
        writer.WriteValue(field_vector3.Y);

        writer.WritePropertyName("z");
        writer.WriteValue(field_vector3.Z);

      writer.WriteEndObject();
    }

    protected override object ReadAdditionalData(JToken container, FieldBase target)
    {
      if(target is FieldVector3)
      {
        // The container parameter is reused as the out variable for each key lookup.
        JObject jObject = container as JObject;
        FieldVector3 field_vector3 = target as FieldVector3;

        // Any missing key returns null before the field changes, so a partial object such as one
        // with only x and y leaves the vector as it was.
        if(!jObject.TryGetValue("x", out container)) { return null; }
        float x = (float)container;

        if(!jObject.TryGetValue("y", out container)) { return null; }
        float y = (float)container;

        if(!jObject.TryGetValue("z", out container)) { return null; }
        float z = (float)container;

        // One whole assignment, so at most one OnChange.
        field_vector3.Value = new Vector3(x, y, z);

        return target;
      }
      
      return null;
    }
  }
}
