using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>
/// The text format of level data, score files and the game configuration: JSON of the public fields, as Unity
/// serializes them, with enums by name. Hashtable values keep their exact type, written beside each value.
/// </summary>
public static class Serializer
{
	private static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
		ContractResolver = new PublicFieldsResolver(),
		Converters = { new StringEnumConverter(), new HashtableConverter() },
		Formatting = Formatting.Indented
	};

	public static string Serialize(object value) {
		return JsonConvert.SerializeObject(value, settings);
	}

	/// <summary>
	/// Text that does not parse gives null (the default of T) and a logged error.
	/// </summary>
	public static T Deserialize<T>(string text) {
		try {
			return JsonConvert.DeserializeObject<T>(text, settings);
		} catch (JsonException e) {
			Debug.LogError("Serialization error: " + e.Message);
			return default(T);
		}
	}

	/// <summary>
	/// Sets the target's public fields named in the values.
	/// </summary>
	public static void Populate(JObject values, object target) {
		JsonSerializer.Create(settings).Populate(values.CreateReader(), target);
	}

	private class PublicFieldsResolver : DefaultContractResolver
	{
		protected override List<MemberInfo> GetSerializableMembers(Type objectType) {
			return objectType.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
		}
	}

	private class HashtableConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType) {
			return objectType == typeof(Hashtable);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (Hashtable) value) {
				writer.WritePropertyName(entry.Key.ToString());
				writer.WriteStartArray();
				writer.WriteValue(entry.Value == null ? null : entry.Value.GetType().FullName + ", " + entry.Value.GetType().Assembly.GetName().Name);
				serializer.Serialize(writer, entry.Value);
				writer.WriteEndArray();
			}
			writer.WriteEndObject();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
			if (reader.TokenType == JsonToken.Null) {
				return null;
			}
			var table = new Hashtable();
			foreach (JProperty property in JObject.Load(reader).Properties()) {
				var typeName = (string) property.Value[0];
				table[property.Name] = typeName == null ? null : property.Value[1].ToObject(Type.GetType(typeName, true), serializer);
			}
			return table;
		}
	}
}
