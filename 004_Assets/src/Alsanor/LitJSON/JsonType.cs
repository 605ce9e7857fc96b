/*
 * The kinds of JSON value, as JsonData.GetJsonType reports them.
 */
namespace Alsanor.LitJSON {
	public enum JsonType {
		None,
		Object,
		Array,
		String,
		Int,
		Long,
		Double,
		Boolean
	}
}
