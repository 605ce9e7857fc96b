using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BattleExtension.Configuration;
using BattleLogic;
using BattleExtension.Enumerations;

namespace BattleView
{
    /// <summary>
    /// Player definition needs to hold different type of definitions for each player like:
    /// *the placement definition
    /// </summary>
    public class PlayerDefinition : IPlayerDefinition {
        public PlayerTypes Type { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// Keeps the caller's sequence as given, neither copied nor checked, so a null Units or Id
        /// stays null.
        /// </summary>
        public IEnumerable<IUnitDefinition> Units { get; set; }

        public PlacementTypes Placement { get; set; }
    }
}
