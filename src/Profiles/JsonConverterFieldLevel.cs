/*
 * Converts a FieldLevel to and from one JSON object with fixed property names and a nested
 * CustomFields array. Writing switches the writer to unindented output for the whole object and
 * then restores the caller's setting, so each level takes one line inside an otherwise indented
 * file. Reading parses the whole object first, then builds a new FieldLevel from whichever
 * properties are present.
 */
using Cyvatix.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.Profiles
{
	public class JsonConverterFieldLevel : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
		{
			FieldLevel v = value as FieldLevel;
			writer.WriteStartObject();
			// The caller's formatting is kept here so it can be restored after the object is
			// written; without this, an indented writer would spread every level over many lines.
			Formatting formatting = writer.Formatting;
			writer.Formatting = Formatting.None;
			// A null value, or one that is not a FieldLevel, still produces an empty object.
			if (v != null)
			{
				writer.WritePropertyName("Name");
				writer.WriteValue(v.Name);
				// A single raw space separates the entries so the compact line stays readable.
				writer.WriteWhitespace(" ");
				writer.WritePropertyName("IsLocked");
				writer.WriteValue(v.IsLocked);
				writer.WriteWhitespace(" ");
				writer.WritePropertyName("IsBought");
				writer.WriteValue(v.IsBought);
				writer.WriteWhitespace(" ");
				writer.WritePropertyName("IsPassed");
				writer.WriteValue(v.IsPassed);
				writer.WriteWhitespace(" ");
				writer.WritePropertyName("MaxCountStars");
				writer.WriteValue(v.MaxCountStars);
				writer.WriteWhitespace(" ");
				writer.WritePropertyName("CountStars");
				writer.WriteValue(v.CountStars);
				writer.WriteWhitespace(" ");
				writer.WritePropertyName("CustomFields");
				writer.WriteStartArray();
				// CustomFields is iterated without a null check, so it must be set before writing.
				FieldLevel.CustomField[] customFields = v.CustomFields;
				foreach (FieldLevel.CustomField customField in customFields)
				{
					writer.WriteStartObject();
					writer.WritePropertyName("Name");
					writer.WriteValue(customField.Name);
					writer.WriteWhitespace(" ");
					writer.WritePropertyName("Value");
					writer.WriteValue(customField.Value);
					writer.WriteEndObject();
				}
				writer.WriteEndArray();
			}
			writer.WriteEndObject();
			writer.Formatting = formatting;
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
		{
			// Reading into a JObject first lets the properties be found by name in any order. The
			// root token must be an object.
			JObject jObject = JToken.ReadFrom(reader) as JObject;
			JToken value;
			// existingValue is ignored and a new instance is always returned, so properties
			// missing from the JSON keep FieldLevel's own defaults.
			FieldLevel fieldLevel = new FieldLevel();
			if (jObject.TryGetValue("Name", out value))
			{
				fieldLevel.Name = (string)value;
			}
			if (jObject.TryGetValue("IsLocked", out value))
			{
				fieldLevel.IsLocked = (bool)value;
			}
			if (jObject.TryGetValue("IsBought", out value))
			{
				fieldLevel.IsBought = (bool)value;
			}
			if (jObject.TryGetValue("IsPassed", out value))
			{
				fieldLevel.IsPassed = (bool)value;
			}
			if (jObject.TryGetValue("MaxCountStars", out value))
			{
				fieldLevel.MaxCountStars = (int)value;
			}
			if (jObject.TryGetValue("CountStars", out value))
			{
				fieldLevel.CountStars = (int)value;
			}
			if (jObject.TryGetValue("CustomFields", out value))
			{
				List<FieldLevel.CustomField> list = new List<FieldLevel.CustomField>();
				// Reassigning value inside this loop does not disturb it, because Children() was
				// taken once before the loop began.
				foreach (JToken item in value.Children())
				{
					JObject customFieldObject = item as JObject;
					FieldLevel.CustomField customField = new FieldLevel.CustomField();
					if (customFieldObject.TryGetValue("Name", out value))
					{
						customField.Name = (string)value;
					}
					if (customFieldObject.TryGetValue("Value", out value))
					{
						customField.Value = (string)value;
					}
					list.Add(customField);
				}
				// CustomFields is replaced only when the property exists in the JSON.
				fieldLevel.CustomFields = list.ToArray();
			}
			return fieldLevel;
		}

		/// <summary>
		/// Only the exact FieldLevel type matches. Subclasses are not handled by this converter.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(FieldLevel);
		}
	}
}
