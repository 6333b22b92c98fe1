using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  /// <summary>
  /// Writes the tutorial as is_over plus a steps array of name and is_over pairs. There is no read
  /// override, so reading uses the base method and returns null.
  /// </summary>
  public class FieldTutorialConverter : FieldBaseConverter
  {
    public FieldTutorialConverter()
    {
    }

    protected override void WriteAdditionData(JsonWriter writer, FieldBase target, JsonSerializer serializer)
    {
      FieldTutorial field_tutorial = target as FieldTutorial;

      if(field_tutorial == null) { return; }

      writer.WriteStartObject();
        writer.WritePropertyName("is_over");
        writer.WriteValue(field_tutorial.IsOver);

        writer.WritePropertyName("steps");
        // Steps are written in list order. An empty list gives an empty array.
        writer.WriteStartArray();
          foreach(var step in field_tutorial.Steps)
          {
            writer.WriteStartObject();

              writer.WritePropertyName("name");
              writer.WriteValue(step.Name);
              
              writer.WritePropertyName("is_over");
              writer.WriteValue(step.IsOver);

            writer.WriteEndObject();
          }
        writer.WriteEndArray();
      writer.WriteEndObject();
    }
  }
}
