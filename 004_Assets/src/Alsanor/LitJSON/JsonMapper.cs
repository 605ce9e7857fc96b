/*
 * Converts between JSON text and .NET objects. Reading parses the text with Newtonsoft into a
 * token tree, and ReadValue then walks that tree recursively, passing arrays to ReadArray, objects
 * to ReadObject and scalars to ReadPrimitive, which build the results by reflection. Writing runs
 * the other way: WriteValue recurses over a value and streams it into a JsonWriter. Public members
 * are matched by their exact name, Ignored filters them by direction through JsonIgnore, and
 * writing stops with an exception past a nesting depth of 100.
 */
using System;


namespace Alsanor.LitJSON {
	internal enum Condition {
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}

	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

	internal delegate void ExporterFunc(object obj, JsonWriter writer);

	internal delegate object ImporterFunc(object input);

	/// <summary>
	/// A flag set: Serializing | Deserializing (3) hides a member in both directions, while Never
	/// (0) shares no bit with either, so Ignored never matches it.
	/// </summary>
	[Flags]
	public enum JsonIgnoreWhen {
		Never = 0,
		Serializing = 1,
		Deserializing = 2,
	}
}

namespace Alsanor.LitJSON {
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	using Newtonsoft.Json.Linq;

	// Maps JSON onto objects and objects onto JSON: public fields and properties by their exact names,
	// arrays, lists, dictionaries with string keys, enums as numbers; JsonIgnore leaves members out.
	public class JsonMapper {
		public static JsonData ToObject(string json) {
			return new JsonData(Parse(json));
		}

		/// <summary>
		/// A JSON null yields null for a reference or nullable T, while a non-nullable value type
		/// throws inside ReadValue before the cast is reached.
		/// </summary>
		public static T ToObject<T>(string json) {
			return (T)ReadValue(typeof(T), Parse(json));
		}

		public static string ToJson(object obj) {
			JsonWriter writer = new JsonWriter();
			WriteValue(obj, writer, 0);
			return writer.ToString();
		}

		private static JToken Parse(string json) {
			try {
				using (Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader(json))) {
					// Keeps date-like strings as strings, so ReadPrimitive receives text rather
					// than DateTime values.
					reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
					return JToken.ReadFrom(reader);
				}
			} catch (Newtonsoft.Json.JsonReaderException e) {
				// Parse errors come out as JsonException, the same type the mapping errors below
				// throw, with the reader's error kept as the inner exception.
				throw new JsonException(e.Message, e);
			}
		}

		private static object ReadValue(Type type, JToken token) {
			if (type == typeof(JsonData)) {
				return new JsonData(token);
			}
			Type underlying = Nullable.GetUnderlyingType(type);
			// Null is refused only for plain value types: null into int throws, while null into
			// int? or string gives null.
			if (token.Type == JTokenType.Null) {
				if (type.IsValueType && underlying == null) {
					throw new JsonException(string.Format("Can't assign null to an instance of type {0}", type));
				}
				return null;
			}
			type = underlying ?? type;
			switch (token.Type) {
				case JTokenType.Array:
					return ReadArray(type, (JArray)token);
				case JTokenType.Object:
					return ReadObject(type, (JObject)token);
				default:
					return ReadPrimitive(type, ((JValue)token).Value);
			}
		}

		/// <summary>
		/// Tries these steps in order: narrowing for object targets, a value already of the target
		/// type, enums, then Convert.ChangeType. Example: 42 arrives as a long, so an object target
		/// gets int 42 and a double target gets 42.0, while 3000000000 stays a long for an object
		/// target.
		/// </summary>
		private static object ReadPrimitive(Type type, object value) {
			// as LitJson reads it: a whole number that fits an int is an int
			if (type == typeof(object) && value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue) {
				return (int)(long)value;
			}
			if (type == typeof(object) || type.IsInstanceOfType(value)) {
				return value;
			}
			if (type.IsEnum) {
				// Enums accept either a name, matched case-sensitively, or a number, and
				// Enum.ToObject keeps an undefined number such as 99 as it is.
				return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);
			}
			try {
				// The invariant culture makes "1.5" read as 1.5 whatever the device locale is, and
				// an overflow such as 300 into byte ends up in the catch.
				return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			} catch (Exception e) {
				throw new JsonException(string.Format("Can't assign value '{0}' ({1}) to type {2}", value, value.GetType(), type), e);
			}
		}

		private static object ReadArray(Type type, JArray array) {
			// A rectangular array takes its width from the first row, so [[1,2,3],[4,5,6]] gives a
			// 2x3 array, and later rows are read only up to that width.
			if (type.IsArray && type.GetArrayRank() == 2) { // a rectangular array, from its rows
				Type elementType = type.GetElementType();
				Array result = Array.CreateInstance(elementType, array.Count, array.Count > 0 ? ((JArray)array[0]).Count : 0);
				for (int i = 0; i < result.GetLength(0); i++) {
					for (int j = 0; j < result.GetLength(1); j++) {
						result.SetValue(ReadValue(elementType, array[i][j]), i, j);
					}
				}
				return result;
			}
			if (type.IsArray) {
				Type elementType = type.GetElementType();
				Array result = Array.CreateInstance(elementType, array.Count);
				for (int i = 0; i < array.Count; i++) {
					result.SetValue(ReadValue(elementType, array[i]), i);
				}
				return result;
			}
			if (type == typeof(object)) {
				return new JsonData(array);
			}
			// Any other target must be an IList type with a parameterless constructor, such as
			// List<T> or ArrayList.
			if (!typeof(IList).IsAssignableFrom(type)) {
				throw new JsonException(string.Format("Type {0} can't act as an array", type));
			}
			IList list = (IList)Activator.CreateInstance(type);
			// A generic list reads its items as its first type argument, while a non-generic list
			// reads them untyped, so nested objects and arrays become JsonData.
			Type itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
			foreach (JToken item in array) {
				list.Add(ReadValue(itemType, item));
			}
			return list;
		}

		private static object ReadObject(Type type, JObject obj) {
			if (type == typeof(object)) {
				return new JsonData(obj);
			}
			object instance = Activator.CreateInstance(type);
			IDictionary dictionary = instance as IDictionary;
			if (dictionary != null) {
				// Keys of a generic dictionary go through ReadPrimitive, so the key "5" becomes 5
				// in a Dictionary<int, T>, and values are read as the second type argument.
				Type valueType = type.IsGenericType ? type.GetGenericArguments()[1] : typeof(object);
				foreach (JProperty property in obj.Properties()) {
					dictionary[type.IsGenericType ? ReadPrimitive(type.GetGenericArguments()[0], property.Name) : property.Name] = ReadValue(valueType, property.Value);
				}
				return instance;
			}
			// Each JSON property is matched to a public instance field first and then to a
			// writable public property, and names with no match are skipped.
			foreach (JProperty property in obj.Properties()) {
				FieldInfo field = type.GetField(property.Name, BindingFlags.Public | BindingFlags.Instance);
				if (field != null) {
					if (!Ignored(field, JsonIgnoreWhen.Deserializing)) {
						field.SetValue(instance, ReadValue(field.FieldType, property.Value));
					}
					continue;
				}
				PropertyInfo info = type.GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
				if (info != null && info.CanWrite && !Ignored(info, JsonIgnoreWhen.Deserializing)) {
					info.SetValue(instance, ReadValue(info.PropertyType, property.Value), null);
				}
			}
			return instance;
		}

		/// <summary>
		/// Returns true only when the member's JsonIgnore shares a bit with when, so a member
		/// marked Serializing is left out of ToJson but is still read.
		/// </summary>
		private static bool Ignored(MemberInfo member, JsonIgnoreWhen when) {
			JsonIgnoreAttribute ignore = (JsonIgnoreAttribute)Attribute.GetCustomAttribute(member, typeof(JsonIgnoreAttribute));
			return ignore != null && (ignore.JsonIgnoreWhen & when) != 0;
		}

		/// <summary>
		/// The order of the branches matters: strings are caught before IEnumerable, enums before
		/// the primitive case, and dictionaries before IEnumerable so that they become objects.
		/// </summary>
		private static void WriteValue(object obj, JsonWriter writer, int depth) {
			// Depth is 0 at the root, so a value nested 101 levels down throws, and this also
			// stops a self-referencing object graph.
			if (depth > 100) {
				throw new JsonException(string.Format("Max allowed object depth reached while trying to export from type {0}", obj.GetType()));
			}
			if (obj == null) {
				writer.Write((string)null);
			} else if (obj is JsonData) {
				writer.Write(((JsonData)obj).Token);
			} else if (obj is string || obj is char) {
				writer.Write(obj.ToString());
			} else if (obj is bool) {
				writer.Write((bool)obj);
			} else if (obj is Enum) {
				writer.Write(Convert.ToInt64(obj));
			} else if (obj is double || obj is float) {
				writer.Write(Convert.ToDouble(obj));
			} else if (obj is decimal) {
				writer.Write((decimal)obj);
			} else if (obj is ulong) {
				// ulong has its own branch because values above long.MaxValue would overflow
				// Convert.ToInt64.
				writer.Write((ulong)obj);
			} else if (obj is IConvertible && obj.GetType().IsPrimitive) {
				writer.Write(Convert.ToInt64(obj));
			} else if (obj is IDictionary) {
				writer.WriteObjectStart();
				foreach (DictionaryEntry entry in (IDictionary)obj) {
					// Keys are turned into strings with ToString, so an int key 5 is written as
					// "5", which ReadObject turns back into 5.
					writer.WritePropertyName(entry.Key.ToString());
					WriteValue(entry.Value, writer, depth + 1);
				}
				writer.WriteObjectEnd();
			} else if (obj is IEnumerable) {
				writer.WriteArrayStart();
				foreach (object item in (IEnumerable)obj) {
					WriteValue(item, writer, depth + 1);
				}
				writer.WriteArrayEnd();
			} else {
				writer.WriteObjectStart();
				Type type = obj.GetType();
				foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
					if (!Ignored(field, JsonIgnoreWhen.Serializing)) {
						writer.WritePropertyName(field.Name);
						WriteValue(field.GetValue(obj), writer, depth + 1);
					}
				}
				foreach (PropertyInfo info in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
					if (info.CanRead && info.GetIndexParameters().Length == 0 && !Ignored(info, JsonIgnoreWhen.Serializing)) {
						writer.WritePropertyName(info.Name);
						WriteValue(info.GetValue(obj, null), writer, depth + 1);
					}
				}
				writer.WriteObjectEnd();
			}
		}
	}
}
