using System;
using Newtonsoft.Json;

namespace Cyvatix.Localization
{
	/// <summary>
	/// Resource's type converter.
	/// </summary>
	public class ResourceTypeEnumConverter : JsonConverter
	{
		/// <summary>
		/// Reads data group type from json.
		/// </summary>
		/// <param name="reader">Json reader.</param>
		/// <param name="type">Group type.</param>
		/// <param name="objValue">Data to read.</param>
		/// <param name="serializer">Json serializer.</param>
		/// <returns>Data group value.</returns>
		public override object ReadJson (JsonReader reader, Type type, object objValue, JsonSerializer serializer)
		{
			// The JSON name is upper-cased before parsing, so "text" maps to TEXT; an unknown name
			// makes Enum.Parse throw.
			return Enum.Parse (typeof (ResourceType), reader.Value.ToString().ToUpper());
		}

		/// <summary>
		/// Writes data group type to json.
		/// </summary>
		/// <param name="writer">Json writer.</param>
		/// <param name="objValue">Group type.</param>
		/// <param name="serializer">Json serializer.</param>
		public override void WriteJson (JsonWriter writer, object objValue, JsonSerializer serializer)
		{
			// Writing lower-cases the name, so a read after a write gives back the same value.
			writer.WriteValue (objValue.ToString().ToLower());
		}

		/// <summary>
		/// Returns a value indicating whether this instance can convert the specified object type.
		/// </summary>
		/// <param name="type">Type of the object.</param>
		/// <returns>true if this instance can convert the specified object type; otherwise, false </returns>
		public override bool CanConvert (Type type)
		{
			return true;
		}
	}
}
