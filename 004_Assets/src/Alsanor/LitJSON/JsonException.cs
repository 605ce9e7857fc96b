/*
 * The exception for JSON errors, with a message and an optional inner cause.
 */
using System;

namespace Alsanor.LitJSON {
	public class JsonException : Exception {
		public JsonException(string message) : base(message) {
		}

		public JsonException(string message, Exception innerException) : base(message, innerException) {
		}
	}
}
