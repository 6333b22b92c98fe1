/*
 * Base JSON converter for profile fields: writing emits the field's Name as a property followed by
 * whatever a subclass writes, and reading finds that Name in an object and lets a subclass apply
 * the value to the existing field.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  public class FieldBaseConverter : JsonConverter
  {
    public FieldBaseConverter()
    {
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      FieldBase field_base = value as FieldBase;

      if(field_base == null) { return; }

      // Only a property name is written here, so the writer must already be inside an open object
      // when this runs.
      writer.WritePropertyName(field_base.Name);
      WriteAdditionData(writer, field_base, serializer);
    }
    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
      FieldBase field_base = existingValue as FieldBase;
      if(field_base == null)
      { 
        return null; 
      }

      JObject jObject = JToken.ReadFrom(reader) as JObject;

      JToken container;
      if(!jObject.TryGetValue(field_base.Name, out container)) 
      {
        return null;
      }

      return ReadAdditionalData(container, field_base);
    }
    public override bool CanConvert(System.Type objectType)
    {
      return objectType.IsSubclassOf(typeof(FieldBase));
    }

    protected virtual void WriteAdditionData(JsonWriter writer, FieldBase target, JsonSerializer serializer)  { }
    /// <summary>
    /// The default null is what callers such as ManagerConverter treat as a failed read.
    /// </summary>
    protected virtual object ReadAdditionalData(JToken container, FieldBase target) { return null; }
  }
}
