/*
 * The outcomes of authenticating: two kinds of success and four kinds of failure.
 */
namespace Hero.Network
{
	public enum AuthenticateResultType
	{
		Success,
		SuccessUserIdChanged,
		FailNoDeviceCredentials,
		FailInvalidDeviceCredentials,
		FailUserIdNotAuthorizedChanged,
		FailedUnknownException
	}
}
