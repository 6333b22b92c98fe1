/*
 * Loading builds a fresh step list from JSON and hands it to the field, replacing the steps
 * already there rather than merging with them.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  /// <summary>
  /// Writes the tutorial as is_over plus a steps array of name and is_over pairs, and reads the
  /// same shape back.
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
        writer.WriteStartArray();
          // Steps are written in list order and read back in the same order, so step order
          // survives a save and load.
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
    protected override object ReadAdditionalData(JToken container, FieldBase target)
    {
      FieldTutorial field_tutorial = target as FieldTutorial;

      if(field_tutorial == null) { return null; }

      // A new list is built each time, so the Steps setter always sees a different reference and
      // raises OnChange even when nothing changed.
      var steps = new System.Collections.Generic.List<FieldTutorial.FieldTutorialStep>();
      foreach(JToken item in container["steps"])
      {
        steps.Add(new FieldTutorial.FieldTutorialStep { Name = (string)item["name"], IsOver = (bool)item["is_over"] });
      }

      // IsOver is set before Steps, so a listener called for the flag change still sees the old
      // step list.
      field_tutorial.IsOver = (bool)container["is_over"];
      field_tutorial.Steps = steps;
      return target;
    }
  }
}
