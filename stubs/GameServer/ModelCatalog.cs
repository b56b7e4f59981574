// Stand-in for the game server's default answers (server not available here): finds the game's response models
// (BaseResponse types with an ApiName) and fills a JSON object of a model's shape with plain values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Donuts.Datas;
using Donuts.Network;

namespace GameServer
{
	public static class ModelCatalog
	{
		public const int MaxDepth = 4;

		static Dictionary<string, Type> byApiName;

		// ApiName -> response model, over the models the game's assembly holds (as ApiClient names them: the nearest
		// non-empty static ApiName). When two models share a path, the one with more [JsonField] members is kept.
		public static IReadOnlyDictionary<string, Type> Models
		{
			get
			{
				if (byApiName == null) {
					var map = new Dictionary<string, Type>(StringComparer.Ordinal);
					foreach (Type t in loadableTypes(typeof(BaseResponse).Assembly)) {
						if (t == null || !t.IsClass || t.IsAbstract || t.ContainsGenericParameters || !typeof(BaseResponse).IsAssignableFrom(t)) {
							continue;
						}
						string name = ApiNameOf(t);
						Type known;
						if (string.IsNullOrEmpty(name) || (map.TryGetValue(name, out known) && membersOf(known).Count >= membersOf(t).Count)) {
							continue;
						}
						map[name] = t;
					}
					byApiName = map;
				}
				return byApiName;
			}
		}

		public static Type Find(string apiName)
		{
			Type t;
			return Models.TryGetValue(apiName, out t) ? t : null;
		}

		public static string ApiNameOf(Type type)
		{
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				FieldInfo field = t.GetField("ApiName", flags);
				string name = null;
				try {
					name = field == null ? null : field.GetValue(null) as string;
				} catch (TargetInvocationException) {
					// A model whose static initializer fails has no usable path.
				}
				if (!string.IsNullOrEmpty(name)) {
					return name;
				}
			}
			return null;
		}

		// Every [JsonField] member present: 0, false, "", empty arrays and lists, nested objects filled the same way
		// down to MaxDepth (deeper, and a type already being filled further up, give null).
		// The answers' common part (BaseResponse: the player's tutorial step) is left to the handlers that know it.
		public static JsonObject Fill(Type type)
		{
			JsonObject obj = fillObject(type, 0, new HashSet<Type>());
			foreach (PropertyInfo p in typeof(BaseResponse).GetProperties()) {
				obj.Remove(p.Name);
			}
			return obj;
		}

		static JsonObject fillObject(Type type, int depth, HashSet<Type> open)
		{
			var obj = new JsonObject();
			open.Add(type);
			foreach (var m in membersOf(type)) {
				obj[m.Name] = fillValue(m.Type, depth + 1, open);
			}
			open.Remove(type);
			return obj;
		}

		static JsonNode fillValue(Type type, int depth, HashSet<Type> open)
		{
			Type underlying = Nullable.GetUnderlyingType(type);
			if (underlying != null) {
				type = underlying;
			}
			if (type == typeof(string)) {
				return JsonValue.Create(string.Empty);
			}
			if (type == typeof(bool)) {
				return JsonValue.Create(false);
			}
			if (type.IsEnum || type.IsPrimitive || type == typeof(decimal)) {
				return JsonValue.Create(0);
			}
			if (type.IsArray || (type.IsGenericType && typeof(IList).IsAssignableFrom(type))) {
				return new JsonArray();
			}
			if (typeof(IDictionary).IsAssignableFrom(type)) {
				return new JsonObject();
			}
			if (type == typeof(object) || type.IsInterface || type.IsAbstract || depth > MaxDepth || open.Contains(type) || typeof(Delegate).IsAssignableFrom(type)) {
				return null;
			}
			return fillObject(type, depth, open);
		}

		static readonly Dictionary<Type, List<(string Name, Type Type)>> members = new Dictionary<Type, List<(string, Type)>>();

		// As the game's Json maps them: [JsonField] properties and fields of the type and its bases, a hidden one once.
		static List<(string Name, Type Type)> membersOf(Type type)
		{
			lock (members) {
				List<(string, Type)> list;
				if (members.TryGetValue(type, out list)) {
					return list;
				}
				list = new List<(string, Type)>();
				var names = new HashSet<string>();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
					foreach (PropertyInfo p in t.GetProperties(flags)) {
						if (p.GetIndexParameters().Length == 0 && p.IsDefined(typeof(JsonFieldAttribute), true) && names.Add(p.Name)) {
							list.Add((p.Name, p.PropertyType));
						}
					}
					foreach (FieldInfo f in t.GetFields(flags)) {
						if (f.IsDefined(typeof(JsonFieldAttribute), true) && names.Add(f.Name)) {
							list.Add((f.Name, f.FieldType));
						}
					}
				}
				members[type] = list;
				return list;
			}
		}

		static IEnumerable<Type> loadableTypes(Assembly assembly)
		{
			try {
				return assembly.GetTypes();
			} catch (ReflectionTypeLoadException e) {
				return e.Types.Where(t => t != null);
			}
		}
	}
}
