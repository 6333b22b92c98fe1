using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Cyvatix.Profiles
{
	/// <summary>
	/// Profile converter class.
	/// </summary>
	public class Converter : JsonConverter
	{
		/// <summary>
		/// Writes profile instance data to json format.
		/// </summary>
		/// <param name="writer">Json writer.</param>
		/// <param name="value">Profile instance.</param>
		/// <param name="serializer">Json serializer.</param>
		public override void WriteJson (JsonWriter writer, object value, JsonSerializer serializer)
		{
			Profile profile = value as Profile;

			// The output has the shape {"profile": {"name": ..., "fields": {...}}}; each field
			// converter writes its own entry inside "fields".
			writer.WriteStartObject();

			// Profile data.
			writer.WritePropertyName ("profile");
			{
				writer.WriteStartObject();

					// Name.
					writer.WritePropertyName ("name");
					// This is the Unity object name of the profile component.
					writer.WriteValue (profile.name);

					// Fields.
					writer.WritePropertyName ("fields");
					{
						writer.WriteStartObject();

						FieldBase[] fields = profile.GetComponents<FieldBase>();
						foreach (FieldBase field in fields)
						{
							FieldBaseConverter converter = field.GetConverter();
							converter.WriteJson (writer, field, serializer);
						}

						writer.WriteEndObject();
					}

				writer.WriteEndObject();
			}

			writer.WriteEndObject();
		}

		/// <summary>
		/// Reads profile data from json format.
		/// </summary>
		/// <param name="reader">Json reader.</param>
		/// <param name="objectType">Object type.</param>
		/// <param name="existingValue">Profiule instance.</param>
		/// <param name="serializer">Json serializer.</param>
		/// <returns>Profile instance.</returns>
		public override object ReadJson (JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Reading fills an existing profile in place; with no instance given nothing is read
			// and null is returned.
			Profile profile = existingValue as Profile;
			if (profile == null)
			{
				return null;
			}

			JToken token;
			JObject obj = JToken.ReadFrom (reader) as JObject;

			// Profile data.
			if (!obj.TryGetValue ("profile", out token))
			{
				return null;
			}

				obj = token as JObject;

				// Fields.
				if (!obj.TryGetValue ("fields", out token))
				{
					return null;
				}

				obj = token as JObject;

				foreach (FieldBase field in profile.GetComponents<FieldBase>())
				{
					string name = field.Name;

					// Fields missing from the JSON are skipped and keep their current values.
					if (obj.TryGetValue (name, out token))
					{
						// Each field converter gets a reader over the whole "fields" object, not
						// just its own entry, and a fresh serializer without the caller's
						// settings.
						JsonReader j = obj.CreateReader();
						FieldBaseConverter converter = field.GetConverter();
						object result = converter.ReadJson (j, field.GetType(), field, new JsonSerializer());

						if (result == null)
						{
							// One field that fails to read makes the whole result null, though
							// fields read before it stay changed.
							return null;
						}
					}
				}

			return profile;
		}

		/// <summary>
		/// Can convert checking function.
		/// </summary>
		/// <param name="objectType">Object type.</param>
		/// <returns>True if converts, false - otherwise.</returns>
		public override bool CanConvert (Type objectType)
        {
            return objectType == typeof (Profile);
        }
	}
}
