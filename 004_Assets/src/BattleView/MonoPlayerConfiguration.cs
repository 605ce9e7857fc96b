using System.Collections.Generic;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using UnityEngine;

namespace BattleView
{
    /// <summary>
    /// A player of the battle set on a game object: who plays it, how its units are placed, where its
    /// configuration comes from, and its units once the battle config has built them.
    /// </summary>
    public abstract class MonoPlayerConfiguration : MonoBehaviour, IPlayerDefinition
    {
        public PlayerTypes PlayerType = PlayerTypes.Human; // a player the game flow doesn't name a type for is the user
        public PlacementTypes PlacementType;
        public string PlayerId;

        /// <summary>
        /// JsonSource and Units are set from code, never in the inspector, since Unity does not
        /// serialize properties.
        /// </summary>
        public IJsonConfigurationSource JsonSource { get; set; }

        public IEnumerable<IUnitDefinition> Units { get; set; }

        /// <summary>
        /// Id, Type and Placement read the inspector fields straight through, so IPlayerDefinition
        /// always sees their current values.
        /// </summary>
        public string Id { get { return PlayerId; } }

        public PlayerTypes Type { get { return PlayerType; } }

        public PlacementTypes Placement { get { return PlacementType; } }
    }
}
