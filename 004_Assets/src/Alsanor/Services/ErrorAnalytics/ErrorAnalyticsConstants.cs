/*
 * Holds shared error-analytics settings: metadata key names built on one common prefix, and size
 * limits for metadata and for parsed exception logs.
 */
namespace Alsanor.Services.ErrorAnalytics {

	static class Constants {
		public const string MetaPrefix = "__SDK_EA_";
		public const string MetaKeyOverflowError = MetaPrefix + "overflow_error";
		public const int MaxMetaDataSize = 1500;
		public const int MaxParseableExceptionLogSize = 200;
		public const string UserMetaDataObjectsKey = "SerializedObjects";
	}
}
