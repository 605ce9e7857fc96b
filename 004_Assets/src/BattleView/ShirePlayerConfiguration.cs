namespace BattleView
{
    /// <summary>
    /// The configuration of a player whose army is a shire's, read from the configuration's shires.
    /// </summary>
    public class ShirePlayerConfiguration : MonoPlayerConfiguration
    {
        /// <summary>
        /// Names which of the configuration's shires supplies this player's army.
        /// </summary>
        public string ShireId;
    }
}
