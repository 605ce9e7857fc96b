using BattleExtension.Configuration;

using UnityEngine;

namespace BattleView
{
    /// <summary>
    /// The configuration of a player that has a JSON State from another user. Contains actual game data where the
    /// state is already parsed.
    /// </summary>
    public class JsonStateInvasionPlayerServerConfiguration: MonoPlayerConfiguration
    {
        /// <summary>
        /// Leaves UserState, Items and InvasionId null until a caller assigns them. It has the same
        /// shape as JsonStatePlayerServerConfiguration and adds only the invasion identifier.
        /// </summary>
        public JsonStateInvasionPlayerServerConfiguration()
        {

        }

        /// <summary>
        /// The user's current parsed state
        /// </summary>
        /// <value>Gets or sets the user state.</value>
        public ParsedUserState UserState { get; set; }


        /// <summary>
        /// All ItemDetails used to transform the user state into the actual game state
        /// </summary>
        /// <value>Gets or sets the items.</value>
        public ParsedConfigItem[] Items { get; set; }
        /// <summary>
        /// The invasion the state is requested for
        /// </summary>
        /// <value>Gets or sets the invasion identifier.</value>
        public string InvasionId { get; set; }
    }
}
