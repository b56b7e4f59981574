/*
 * Converts JSON text into typed objects and back by reflection over [JsonField] fields and
 * properties. Parse<T> walks the parsed document with convert, which tests the target type and
 * recurses into arrays, List<T> and objects, carrying a path such as Player.items[2] for its error
 * messages. Parse without a type returns loose dictionaries and lists through toPlain. Stringify
 * runs write, whose type tests mirror convert's so its output reads back. convert and write share
 * the member table from membersOf, which is built once per type and cached, so the reflection cost
 * is paid only on first use.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Donuts.Datas
{
	/// <summary>
	/// Maps JSON onto the [JsonField] members of a class (keys are member names) and back.
	/// Handles nested classes, arrays (also jagged), List&lt;T&gt;, enums (number or name),
	/// the number types, bool and string.
	/// </summary>
	public static class Json
	{
		/// <summary>
		/// One mapped member: its JSON key, its declared type and reflection delegates. Get or Set
		/// stays null when the member cannot be read or written, and callers skip it then.
		/// </summary>
		class Member
		{
			public string Name;
			public Type Type;
			public Func<object, object> Get;
			public Action<object, object> Set;
		}

		/// <summary>
		/// Cache filled by membersOf. ConcurrentDictionary lets several threads parse or write at
		/// once, and a type's table is never rebuilt once it is stored.
		/// </summary>
		static readonly ConcurrentDictionary<Type, Member[]> members = new ConcurrentDictionary<Type, Member[]>();

		/// <summary>
		/// Null, empty or blank text gives default(T); text that is not JSON throws.
		/// </summary>
		public static T Parse<T>(string json)
		{
			if (string.IsNullOrWhiteSpace(json)) {
				return default(T);
			}
			// JsonElement values are valid only while their document lives, so convert must copy
			// every string and number out before the using block disposes it.
			using (var doc = JsonDocument.Parse(json)) {
				return (T)convert(doc.RootElement, typeof(T), typeof(T).Name);
			}
		}

		/// <summary>
		/// Untyped parse: objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;,
		/// numbers long (or double), plus string, bool and null. Returns null unless the text is an object.
		/// </summary>
		public static Dictionary<string, object> Parse(string json)
		{
			if (string.IsNullOrWhiteSpace(json)) {
				return null;
			}
			using (var doc = JsonDocument.Parse(json)) {
				return toPlain(doc.RootElement) as Dictionary<string, object>;
			}
		}

		/// <summary>
		/// Writes the [JsonField] members of obj (recursively) as JSON text that Parse reads back.
		/// </summary>
		public static string Stringify(object obj)
		{
			using (var stream = new MemoryStream()) {
				using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
					write(writer, obj);
				}
				// The inner using has already ended here, so the writer has flushed its buffered
				// bytes into the stream. Reading the stream before that could give partial text.
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		/// <summary>
		/// Turns one element into an instance of type. path names where the element sits (the root
		/// type name, then .member and [index]) and appears only in errors. The order of tests
		/// matters: null comes first, then Nullable is unwrapped, then scalars, then collections,
		/// then objects.
		/// </summary>
		static object convert(JsonElement e, Type type, string path)
		{
			if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined) {
				// JSON null gives the type's default: 0 for int, and null for int? and for
				// classes, since a Nullable is a value type whose default is null.
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(object)) {
				// A member typed object receives the untyped form, e.g. {"a":[1]} becomes a
				// Dictionary whose "a" is a List<object> holding 1L.
				return toPlain(e);
			}
			Type underlying = Nullable.GetUnderlyingType(type);
			if (underlying != null) {
				return convert(e, underlying, path);
			}
			if (type == typeof(string)) {
				// A non-string element becomes its raw JSON text: 12 gives "12", and {"a":1} gives
				// the text {"a":1}.
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			}
			if (type == typeof(bool)) {
				return toBool(e, path);
			}
			if (type.IsEnum) {
				if (e.ValueKind == JsonValueKind.String) {
					string s = e.GetString();
					long n;
					// A numeric string such as "2" picks the enum value 2. Otherwise the name is
					// matched ignoring case, and an unknown name makes Enum.Parse throw.
					if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) {
						return Enum.ToObject(type, n);
					}
					return Enum.Parse(type, s, true);
				}
				// A number, or true or false, goes through toNumber as a long. A fraction is
				// rounded to the nearest integer, with ties to even, so 2.5 gives 2.
				return Enum.ToObject(type, (long)toNumber(e, typeof(long), path));
			}
			if (type.IsPrimitive || type == typeof(decimal)) {
				return toNumber(e, type, path);
			}
			if (type.IsArray) {
				if (e.ValueKind != JsonValueKind.Array) {
					throw mismatch(path, type, e);
				}
				Type elementType = type.GetElementType();
				// The array is sized from the JSON. A jagged int[][] therefore recurses with int[]
				// as its element type, and each inner array gets its own length.
				Array array = Array.CreateInstance(elementType, e.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray()) {
					array.SetValue(convert(item, elementType, path + "[" + i + "]"), i);
					i++;
				}
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				if (e.ValueKind != JsonValueKind.Array) {
					throw mismatch(path, type, e);
				}
				Type elementType = type.GetGenericArguments()[0];
				// Only List<T> itself matches here. Other collection types reach the object
				// branch, where a non-empty JSON array throws.
				var list = (IList)Activator.CreateInstance(type);
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray()) {
					list.Add(convert(item, elementType, path + "[" + i + "]"));
					i++;
				}
				return list;
			}
			if (e.ValueKind == JsonValueKind.Array && e.GetArrayLength() == 0) {
				// Some servers write an empty object as [].
				return null;
			}
			if (e.ValueKind != JsonValueKind.Object) {
				throw mismatch(path, type, e);
			}
			// Members absent from the JSON keep the value create left them, and JSON keys with no
			// matching member are ignored. Keys match member names exactly, including case.
			object obj = create(type);
			foreach (Member m in membersOf(type)) {
				JsonElement value;
				// Members without a setter, such as const fields, are skipped when reading but are
				// still written by Stringify.
				if (m.Set != null && e.TryGetProperty(m.Name, out value)) {
					m.Set(obj, convert(value, m.Type, path + "." + m.Name));
				}
			}
			return obj;
		}

		static object toBool(JsonElement e, string path)
		{
			switch (e.ValueKind) {
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			case JsonValueKind.Number:
				// Any non-zero number is true: 0 and 0.0 give false, while -1 and 0.5 give true.
				return e.GetDouble() != 0;
			case JsonValueKind.String:
				string s = e.GetString().Trim();
				// After trimming, only "1" and "true" (in any case) are true. "yes", "0" and ""
				// give false rather than an error.
				return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
			}
			throw mismatch(path, typeof(bool), e);
		}

		static object toNumber(JsonElement e, Type type, string path)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Number:
				long l;
				// Whole numbers go through long so that large integers keep full precision.
				// ChangeType throws OverflowException when the value does not fit, e.g. 300 into a
				// byte.
				if (e.TryGetInt64(out l)) {
					return Convert.ChangeType(l, type, CultureInfo.InvariantCulture);
				}
				// Fractions, and numbers beyond long's range, arrive as double. Converting one to
				// an integer type rounds it, e.g. 2.7 into an int gives 3.
				return Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
			case JsonValueKind.String:
				// Numbers written as strings, including NaN and Infinity that Stringify writes this way.
				return Convert.ChangeType(double.Parse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
			case JsonValueKind.True:
				// true and false read as 1 and 0 for number members.
				return Convert.ChangeType(1, type, CultureInfo.InvariantCulture);
			case JsonValueKind.False:
				return Convert.ChangeType(0, type, CultureInfo.InvariantCulture);
			}
			throw mismatch(path, type, e);
		}

		static FormatException mismatch(string path, Type type, JsonElement e)
		{
			// E.g. "JSON Player.items[2]: expected Int32 but found String".
			return new FormatException("JSON " + path + ": expected " + type.Name + " but found " + e.ValueKind);
		}

		static object create(Type type)
		{
			// A parameterless constructor of any visibility is run, so its field initializers
			// apply. Value types always take this branch.
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
				return Activator.CreateInstance(type, true);
			}
			// Without such a constructor, the object is made without running any constructor, so
			// every field starts as zero or null and field initializers are skipped.
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		static object toPlain(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) {
					dict[p.Name] = toPlain(p.Value);
				}
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) {
					list.Add(toPlain(item));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				// 3 gives 3L. 3.0 and 1e30 give doubles because they are not plain integers within
				// long's range.
				if (e.TryGetInt64(out l)) {
					return l;
				}
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			}
			return null;
		}

		static void write(Utf8JsonWriter w, object value)
		{
			if (value == null) {
				w.WriteNullValue();
				return;
			}
			Type type = value.GetType();
			// string is tested before IEnumerable below; otherwise it would be written as an array
			// of characters.
			if (value is string) {
				w.WriteStringValue((string)value);
			} else if (value is bool) {
				w.WriteBooleanValue((bool)value);
			} else if (type.IsEnum) {
				// Enums are written as numbers, and convert reads them back through Enum.ToObject.
				w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			} else if (value is float) {
				float f = (float)value;
				if (float.IsNaN(f) || float.IsInfinity(f)) {
					w.WriteStringValue(f.ToString(CultureInfo.InvariantCulture));
				} else {
					w.WriteNumberValue(f);
				}
			} else if (value is double) {
				double d = (double)value;
				if (double.IsNaN(d) || double.IsInfinity(d)) {
					w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
				} else {
					w.WriteNumberValue(d);
				}
			} else if (value is decimal) {
				w.WriteNumberValue((decimal)value);
			} else if (value is ulong) {
				w.WriteNumberValue((ulong)value);
			} else if (type.IsPrimitive) {
				// The remaining primitives are widened to long. A char such as 'A' is written as
				// 65, and convert turns 65 back into 'A'.
				w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			} else if (value is IDictionary) {
				w.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value) {
					w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					write(w, entry.Value);
				}
				w.WriteEndObject();
			} else if (value is IEnumerable) {
				w.WriteStartArray();
				foreach (object item in (IEnumerable)value) {
					write(w, item);
				}
				w.WriteEndArray();
			} else {
				w.WriteStartObject();
				// Any other object writes only its readable [JsonField] members, in membersOf
				// order: the type's own members before those of its bases.
				foreach (Member m in membersOf(type)) {
					if (m.Get != null) {
						w.WritePropertyName(m.Name);
						write(w, m.Get(value));
					}
				}
				w.WriteEndObject();
			}
		}

		/// <summary>
		/// The [JsonField] members of type and its bases; each type is searched on its own, so
		/// private setters declared in a base class are found. A member hidden by a derived one is skipped.
		/// </summary>
		static Member[] membersOf(Type type)
		{
			// The factory may run more than once when threads race on a new type, but GetOrAdd
			// keeps only one result, so the factory must stay free of side effects.
			return members.GetOrAdd(type, t => {
				var list = new List<Member>();
				var names = new HashSet<string>();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				// Walks from the type up through its bases. DeclaredOnly lists each level's
				// members once, including private ones that a lookup on the derived type would not
				// return.
				for (Type current = t; current != null && current != typeof(object); current = current.BaseType) {
					foreach (PropertyInfo p in current.GetProperties(flags)) {
						// Indexed properties are left out. A false result from names.Add is what
						// skips a name already taken at a more derived level.
						if (p.GetIndexParameters().Length > 0 || !p.IsDefined(typeof(JsonFieldAttribute), true) || !names.Add(p.Name)) {
							continue;
						}
						PropertyInfo prop = p;
						var m = new Member { Name = p.Name, Type = p.PropertyType };
						if (prop.GetGetMethod(true) != null) {
							m.Get = o => prop.GetValue(o, null);
						}
						if (prop.GetSetMethod(true) != null) {
							m.Set = (o, v) => prop.SetValue(o, v, null);
						} else {
							// A get-only auto-property is set through its backing field.
							FieldInfo backing = current.GetField("<" + p.Name + ">k__BackingField", flags);
							if (backing != null) {
								m.Set = (o, v) => backing.SetValue(o, v);
							}
						}
						list.Add(m);
					}
					foreach (FieldInfo f in current.GetFields(flags)) {
						// Only instance fields are considered, so static [JsonField] fields are
						// neither read nor written.
						if (!f.IsDefined(typeof(JsonFieldAttribute), true) || !names.Add(f.Name)) {
							continue;
						}
						FieldInfo field = f;
						var m = new Member { Name = f.Name, Type = f.FieldType, Get = o => field.GetValue(o) };
						// const fields cannot be set, but readonly instance fields still can be,
						// through reflection.
						if (!f.IsLiteral) {
							m.Set = (o, v) => field.SetValue(o, v);
						}
						list.Add(m);
					}
				}
				return list.ToArray();
			});
		}
	}
}
