using BattleExtension.Configuration;

using UnityEngine;

namespace BattleView
{
    /// <summary>
    /// The configuration of a player that has a JSON State and the configuration to get the regiments out of it
    /// </summary>
    public class JsonStatePlayerConfiguration: MonoPlayerConfiguration
    {
        /// <summary>
        /// Some TextAsset containing all the necessary Data for a player
        /// </summary>
        public TextAsset JsonState;
    }
}
