/*
 * Wraps a Newtonsoft JToken so callers can read JSON by index, by property name or by cast. Each
 * indexer wraps the child token in a new JsonData.
 */
using Newtonsoft.Json.Linq;

namespace Alsanor.LitJSON {
	// A parsed JSON value, read by index, by property name, or cast to its plain value.
	public class JsonData : IJsonWrapper {
		private readonly JToken token;

		public JsonData(JToken token) {
			this.token = token;
		}

		public int Count {
			// Only objects and arrays are containers; on any other token this cast throws
			// InvalidCastException.
			get { return ((JContainer)token).Count; }
		}

		public JsonData this[int index] {
			get { return new JsonData(token[index]); }
		}

		public JsonData this[string name] {
			get { return new JsonData(token[name]); }
		}

		internal JToken Token {
			get { return token; }
		}

		public JsonType GetJsonType() {
			switch (token.Type) {
				case JTokenType.Object: return JsonType.Object;
				case JTokenType.Array: return JsonType.Array;
				case JTokenType.String: return JsonType.String;
				// An integer outside the int range is Long: 3000000000 exceeds 2147483647, so it
				// reports Long.
				case JTokenType.Integer: return (long)token > int.MaxValue || (long)token < int.MinValue ? JsonType.Long : JsonType.Int;
				case JTokenType.Float: return JsonType.Double;
				case JTokenType.Boolean: return JsonType.Boolean;
				default: return JsonType.None;
			}
		}

		public static explicit operator int(JsonData data) {
			return (int)data.token;
		}

		public static explicit operator string(JsonData data) {
			return (string)data.token;
		}

		public string ToJson() {
			return token.ToString(Newtonsoft.Json.Formatting.None);
		}

		public override string ToString() {
			// A string comes back as its bare text and any other token as compact JSON, so the
			// string "a" gives a, without quotes.
			return token.Type == JTokenType.String ? (string)token : ToJson();
		}
	}
}
