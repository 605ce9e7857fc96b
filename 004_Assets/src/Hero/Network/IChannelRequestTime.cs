/*
 * Exposes how long the request now in progress on a channel has taken.
 */
namespace Hero.Network {
	public interface IChannelRequestTime {
		float TimeOnCurrentRequest { get; }
	}
}
