/*
 * Saves and loads all profile fields of a ProfilesManager as one JSON document: a save object
 * holding version, current_profile and a fields object. Both directions collect the FieldBase
 * components on the manager's object and let each field's own GetConverter write or read its
 * entry, keyed by the field's Name. Loading changes the existing manager and fields in place and
 * returns null on the first missing section or failed field.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  public class ManagerConverter : JsonConverter
  {
    public ManagerConverter()
    {
    }

    #region JsonConverter FUNCTIONS
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      ProfilesManager manager = value as ProfilesManager;

      writer.WriteStartObject();
        writer.WritePropertyName("save");
        writer.WriteStartObject();
          writer.WritePropertyName("version");
          // Version is held as a string and parsed here, so "1.5" is saved as the number 1.5.
          writer.WriteValue(float.Parse(manager.Version));
          
          writer.WritePropertyName("current_profile");
          writer.WriteValue(manager.CurrentName);

          writer.WritePropertyName("fields");
          writer.WriteStartObject();
            FieldBase[] fields = manager.GetComponents<FieldBase>();
            foreach(FieldBase field in fields)
            {
              var converter = field.GetConverter();
              converter.WriteJson(writer, field, serializer);            
            }
          writer.WriteEndObject();
        writer.WriteEndObject();
      writer.WriteEndObject();
    }
    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
      ProfilesManager manager = existingValue as ProfilesManager;

      if(manager == null) { return null; }

      JObject jObject = JToken.ReadFrom(reader) as JObject;

      JToken container;
      if(!jObject.TryGetValue("save", out container)) { return null; }

      JObject saveObject = container as JObject;
      if(!saveObject.TryGetValue("current_profile", out container)) { return null; }
      manager.CurrentName = (string)container;

      if(!saveObject.TryGetValue("fields", out container)) { return null; }
      JObject fieldsObject = container as JObject;

      FieldBase[] fields = manager.GetComponents<FieldBase>();
      foreach(FieldBase baseField in fields)
      {
        string containerName = baseField.Name;
        // Fields whose Name has no entry are skipped and keep their current values.
        if(fieldsObject.TryGetValue(containerName, out container)) 
        {
          // The reader covers the whole fields object, not just this entry; the base ReadJson
          // finds the entry again by the field's Name.
          var container_reader = fieldsObject.CreateReader();
          var container_converter = baseField.GetConverter();
          object container_object = container_converter.ReadJson(container_reader, baseField.GetType(), baseField, new JsonSerializer());

          if(container_object == null)
          { 
            // Returning here leaves CurrentName and earlier fields already updated, so a failed
            // load can be partial.
            return null; 
          }
        }
      }

      return manager;
    }
    public override bool CanConvert(System.Type objectType)
    {
      return objectType == typeof(ProfilesManager);
    }
    #endregion
  }
}
