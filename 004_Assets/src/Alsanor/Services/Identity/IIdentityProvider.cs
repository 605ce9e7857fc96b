/*
 * Describes an identity source that has an id and reports the result of authentication through a
 * callback instead of a return value.
 */
namespace Alsanor.Services.Identity {
	public interface IIdentityProvider {
		string Id { get; }
		void Authenticate(AuthenticationResultHandler resultHandler);
	}

}
