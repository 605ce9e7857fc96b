/*
 * Read-only access to a device id, a user id and a password.
 */
namespace Hero.Network
{
	public interface IHeroCredentials
	{
		string DeviceId { get; }

		string UserId { get; }

		string Password { get; }
	}
}
