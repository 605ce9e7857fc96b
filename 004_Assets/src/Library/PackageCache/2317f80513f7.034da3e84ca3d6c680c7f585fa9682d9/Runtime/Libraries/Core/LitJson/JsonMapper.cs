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

	[Flags]
	public enum JsonIgnoreWhen {
		Never = 0,
		Serializing = 1,
		Deserializing = 2,
	}
}
