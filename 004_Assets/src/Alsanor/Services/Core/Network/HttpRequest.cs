/*
 * Enumerates the five HTTP verbs a network request can use.
 */
namespace Alsanor.Services.Core.Network {
	public enum HttpMethod {
		GET,
		POST,
		PUT,
		HEAD,
		DELETE
	}
}
