/*
 * A request's endpoint, method, auth flags, state-diff flag and payload.
 */
namespace Hero.Network
{
	public interface IHeroMessage
	{
		string Endpoint { get; }

		string Method { get; }

		bool AddSbsAuth { get; }

		bool AddSessionAuth { get; }

		bool RequestStateDiff { get; }

		object Payload { get; }
	}
}
