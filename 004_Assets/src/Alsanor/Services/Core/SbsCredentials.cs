namespace Alsanor.Services.Core
{
    /// <summary>
    /// The credentials of the device's user with the services of a game.
    /// </summary>
    public class SbsCredentials
    {
        public string game_id;
        public string device_id;
        public string password;
        public string user_id;

        /// <summary>
        /// Only the game is known at first; the other fields stay null until they are set.
        /// </summary>
        public SbsCredentials(string game_id)
        {
            this.game_id = game_id;
        }
    }
}
