// Stand-in for SimpleJson (the JSON library of the Unity project): JsonObject, JsonArray and
// SimpleJson.SerializeObject/DeserializeObject, handing the parsing on to System.Text.Json.
// Numbers come back as SimpleJson gives them: long for whole numbers, double otherwise.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace SimpleJson
{
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString() { return SimpleJson.SerializeObject(this); }
	}

	public class JsonArray : List<object>
	{
		public override string ToString() { return SimpleJson.SerializeObject(this); }
	}

	public static class SimpleJson
	{
		/// <summary>
		/// Invalid text throws System.Text.Json's JsonException here, where SimpleJson throws a
		/// SerializationException.
		/// </summary>
		public static object DeserializeObject(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject o = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = Read(p.Value);
					return o;
				case JsonValueKind.Array:
					JsonArray a = new JsonArray();
					foreach (JsonElement x in e.EnumerateArray()) a.Add(Read(x));
					return a;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string SerializeObject(object json)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, json);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object v)
		{
			if (v == null) { sb.Append("null"); return; }
			if (v is string || v is char) { sb.Append(JsonSerializer.Serialize(v.ToString())); return; }
			if (v is bool) { sb.Append((bool)v ? "true" : "false"); return; }
			if (v is Enum) { sb.Append(Convert.ToInt64(v)); return; }
			if (v is IConvertible && v.GetType().IsPrimitive || v is decimal)
			{
				sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return;
			}
			if (v is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry d in (IDictionary)v)
				{
					if (!first) sb.Append(',');
					first = false;
					sb.Append(JsonSerializer.Serialize(d.Key.ToString())).Append(':');
					Write(sb, d.Value);
				}
				sb.Append('}');
				return;
			}
			if (v is IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object x in (IEnumerable)v) { if (!first) sb.Append(','); first = false; Write(sb, x); }
				sb.Append(']');
				return;
			}
			JsonObject fields = new JsonObject();
			foreach (PropertyInfo p in v.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
				if (p.CanRead && p.GetIndexParameters().Length == 0) fields[p.Name] = p.GetValue(v, null);
			foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) fields[f.Name] = f.GetValue(v);
			Write(sb, fields);
		}
	}
}
