/*
 * Adds a FieldPacksList's Packs array as the extra data of FieldBaseConverter: it is written with
 * the caller's serializer and read back into a FieldPack[] with a new JsonSerializer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Cyvatix.Profiles
{
	public class JsonConverterFieldPackList : FieldBaseConverter
	{
		protected override void WriteAdditionData(JsonWriter writer, FieldBase target, Newtonsoft.Json.JsonSerializer serializer)
		{
			FieldPacksList fieldPacksList = target as FieldPacksList;
			if (fieldPacksList != null)
			{
				// Nothing extra is written when the target is not a FieldPacksList.
				serializer.Serialize(writer, fieldPacksList.Packs);
			}
		}

		protected override object ReadAdditionalData(JToken container, FieldBase target)
		{
			FieldPacksList fieldPacksList = target as FieldPacksList;
			if (fieldPacksList == null)
			{
				return null;
			}
			JsonReader reader = container.CreateReader();
			// A new serializer is used here, so the packs are read without the caller's serializer
			// settings.
			JsonSerializer jsonSerializer = new JsonSerializer();
			FieldPack[] packs = jsonSerializer.Deserialize<FieldPack[]>(reader);
			fieldPacksList.Packs = packs;
			return target;
		}
	}
}
