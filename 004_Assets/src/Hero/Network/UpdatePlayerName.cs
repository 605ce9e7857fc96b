/*
 * State-diff command that sets the user's player name to the given value.
 */
namespace Hero.Network
{
	public class UpdatePlayerName : StateDiffHeroMessage
	{
		public UpdatePlayerName (string userId, string name) : base (userId)
		{
			AddParameter ("name", name);
		}
	}
}
