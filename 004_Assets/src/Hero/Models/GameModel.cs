/*
 * Bundles the user and config models, both created once in the constructor. Session and state
 * loads pass through to the user model, and Clear resets both models in place without replacing
 * them.
 */
namespace Hero.Models
{
	public class GameModel
	{
		public UserModel User;

		public ConfigModel Config { get; private set; }

		public GameModel ()
		{
			User = new UserModel ();
			Config = new ConfigModel ();
		}

		public bool IsSessionInitialized {
			get {
				return User != null && User.ParsedUserSession != null;
			}
		}

		public void LoadFromSession (ParsedUserSession newSession, float networkRoundtripInSeconds)
		{
			User.Load (newSession, networkRoundtripInSeconds);
		}

		public void LoadFromUserstate (ParsedUserState newUserState, float networkRoundtripInSeconds)
		{	
			User.Load (newUserState, networkRoundtripInSeconds);
		}

		public void Clear ()
		{
			User.Clear ();
			Config.Clear ();
		}
	}
}
