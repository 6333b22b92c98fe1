/*
 * Writes a FieldRect as an object with x, y, width and height numbers and reads the same shape
 * back.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  public class FieldRectConverter : FieldBaseConverter
  {
    public FieldRectConverter()
    {
    }

    protected override void WriteAdditionData(JsonWriter writer, FieldBase target, JsonSerializer serializer)
    {
      FieldRect field_rect = target as FieldRect;

      if(field_rect == null) { return; }

      writer.WriteStartObject();

        writer.WritePropertyName("x");
        writer.WriteValue(field_rect.X);
        
        writer.WritePropertyName("y");
        writer.WriteValue(field_rect.Y);

        writer.WritePropertyName("width");
        writer.WriteValue(field_rect.Width);

        writer.WritePropertyName("height");
        writer.WriteValue(field_rect.Height);

      writer.WriteEndObject();
    }

    protected override object ReadAdditionalData(JToken container, FieldBase target)
    {
      if(target is FieldRect)
      {
        // The incoming container parameter is reused as the out variable for each key lookup after
        // being cast here.
        JObject jObject = container as JObject;
        FieldRect field_rect = target as FieldRect;

        // If any of the four keys is missing, null is returned before the field is touched, so
        // partial data leaves the rect as it was.
        if(!jObject.TryGetValue("x", out container)) { return null; }
        float x = (float)container;

        if(!jObject.TryGetValue("y", out container)) { return null; }
        float y = (float)container;

        if(!jObject.TryGetValue("width", out container)) { return null; }
        float width = (float)container;

        if(!jObject.TryGetValue("height", out container)) { return null; }
        float height = (float)container;

        // One assignment of the whole rect raises at most one OnChange, where setting the four
        // components would raise up to four.
        field_rect.Value = new Rect(x, y, width, height);

        return target;
      }
      
      return null;
    }
  }
}
