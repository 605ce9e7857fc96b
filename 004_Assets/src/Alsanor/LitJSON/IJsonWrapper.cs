namespace Alsanor.LitJSON {
	// A holder of a JSON value of any kind (object, array, string, number, boolean).
	public interface IJsonWrapper {
		JsonType GetJsonType();
	}
}
