using System;

namespace Alsanor.LitJSON {
	// Leaves a field or property out of JsonMapper's reading and/or writing.
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class JsonIgnoreAttribute : Attribute {
		public JsonIgnoreWhen JsonIgnoreWhen { get; set; }

		/// <summary>
		/// Without an argument the member is left out both when writing and when reading.
		/// </summary>
		public JsonIgnoreAttribute() {
			JsonIgnoreWhen = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing;
		}

		public JsonIgnoreAttribute(JsonIgnoreWhen ignoreWhen) {
			JsonIgnoreWhen = ignoreWhen;
		}
	}
}
