/*
 * Builds JSON text by passing each call to a Newtonsoft JsonTextWriter that writes into an
 * in-memory StringWriter. The caller opens and closes objects and arrays in order, then reads the
 * result with ToString.
 */
using System.IO;

namespace Alsanor.LitJSON {
	// Writes JSON text piece by piece: objects, arrays, property names and values.
	public class JsonWriter {
		private readonly StringWriter text = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
		private readonly Newtonsoft.Json.JsonTextWriter writer;

		public JsonWriter() {
			writer = new Newtonsoft.Json.JsonTextWriter(text);
		}

		public void WriteObjectStart() {
			writer.WriteStartObject();
		}

		public void WriteObjectEnd() {
			writer.WriteEndObject();
		}

		public void WriteArrayStart() {
			writer.WriteStartArray();
		}

		public void WriteArrayEnd() {
			writer.WriteEndArray();
		}

		public void WritePropertyName(string name) {
			writer.WritePropertyName(name);
		}

		public void Write(string value) {
			writer.WriteValue(value);
		}

		public void Write(bool value) {
			writer.WriteValue(value);
		}

		public void Write(long value) {
			writer.WriteValue(value);
		}

		public void Write(ulong value) {
			writer.WriteValue(value);
		}

		public void Write(double value) {
			writer.WriteValue(value);
		}

		public void Write(decimal value) {
			writer.WriteValue(value);
		}

		/// <summary>
		/// Writes a whole token, with all its children, in one call.
		/// </summary>
		internal void Write(Newtonsoft.Json.Linq.JToken value) {
			value.WriteTo(writer);
		}

		public override string ToString() {
			// Flushes first so that everything the writer still holds reaches the text.
			writer.Flush();
			return text.ToString();
		}
	}
}
