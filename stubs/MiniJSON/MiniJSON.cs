// Stand-in for Prime31's MiniJSON: JSON text to and from Hashtable, ArrayList, string, double, bool and null, through System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class MiniJSON
{
	/// <summary>Objects become Hashtables, arrays ArrayLists and numbers doubles; invalid JSON gives null.</summary>
	public static object jsonDecode(string json)
	{
		if (json == null) return null;
		try
		{
			using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static string jsonEncode(object json)
	{
		var stream = new MemoryStream();
		using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			Write(writer, json);
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	static object Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				var table = new Hashtable();
				foreach (var p in e.EnumerateObject()) table[p.Name] = Read(p.Value);
				return table;
			case JsonValueKind.Array:
				var list = new ArrayList();
				foreach (var v in e.EnumerateArray()) list.Add(Read(v));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	static void Write(Utf8JsonWriter w, object value)
	{
		switch (value == null ? TypeCode.Empty : Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Empty: w.WriteNullValue(); return;
			case TypeCode.String: case TypeCode.Char: w.WriteStringValue(value.ToString()); return;
			case TypeCode.Boolean: w.WriteBooleanValue((bool)value); return;
			case TypeCode.Single: w.WriteNumberValue((float)value); return;
			case TypeCode.Double: w.WriteNumberValue((double)value); return;
			case TypeCode.Decimal: w.WriteNumberValue((decimal)value); return;
			case TypeCode.UInt64: w.WriteNumberValue(Convert.ToUInt64(value)); return;
			case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
			case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64:
				w.WriteNumberValue(Convert.ToInt64(value));
				return;
		}
		if (value is IDictionary dictionary)
		{
			w.WriteStartObject();
			foreach (DictionaryEntry entry in dictionary)
			{
				w.WritePropertyName(entry.Key.ToString());
				Write(w, entry.Value);
			}
			w.WriteEndObject();
		}
		else if (value is IEnumerable list)
		{
			w.WriteStartArray();
			foreach (var item in list) Write(w, item);
			w.WriteEndArray();
		}
		else w.WriteStringValue(value.ToString());
	}
}
