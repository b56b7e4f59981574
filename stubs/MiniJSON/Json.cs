// Stand-in for MiniJSON's Json (library not available here), in the namespace the game imports it from: JSON text to and from Dictionary<string, object>, List<object>, long, double, string, bool and null, on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Donuts.Datas.MiniJSON
{
	public static class Json
	{
		// Text that is not JSON gives null.
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (var document = JsonDocument.Parse(json))
				{
					return toObject(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object toObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (var property in element.EnumerateObject())
					{
						dict[property.Name] = toObject(property.Value);
					}
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (var item in element.EnumerateArray())
					{
						list.Add(toObject(item));
					}
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long l;
					if (element.TryGetInt64(out l))
					{
						return l;
					}
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		// Dictionaries become objects, other lists arrays, numbers numbers; any other value is written as its string.
		public static string Serialize(object obj)
		{
			var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream, options))
				{
					write(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void write(Utf8JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
			}
			else if (value is string s)
			{
				writer.WriteStringValue(s);
			}
			else if (value is bool b)
			{
				writer.WriteBooleanValue(b);
			}
			else if (value is IDictionary dict)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					writer.WritePropertyName(entry.Key.ToString());
					write(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is IList list)
			{
				writer.WriteStartArray();
				foreach (var item in list)
				{
					write(writer, item);
				}
				writer.WriteEndArray();
			}
			else if (value is char c)
			{
				writer.WriteStringValue(c.ToString());
			}
			else if (value is float f)
			{
				// Utf8JsonWriter throws ArgumentException for NaN and infinities (here and for
				// double below), whereas MiniJSON writes them as bare text.
				writer.WriteNumberValue(f);
			}
			else if (value is double d)
			{
				writer.WriteNumberValue(d);
			}
			else if (value is decimal m)
			{
				writer.WriteNumberValue(m);
			}
			else if (value is ulong ul)
			{
				writer.WriteNumberValue(ul);
			}
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
			{
				writer.WriteNumberValue(Convert.ToInt64(value));
			}
			else
			{
				writer.WriteStringValue(value.ToString());
			}
		}
	}
}
