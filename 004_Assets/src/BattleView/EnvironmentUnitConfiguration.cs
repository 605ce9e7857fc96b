/*
 * Lets a scene component define one environment unit. Stats, abilities, ally index, grid position
 * and view art are inspector fields, and the interface properties hand them out, building new
 * stats on every read.
 */
using System;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using UnityEngine;

namespace BattleView
{
    public class EnvironmentUnitConfiguration : MonoBehaviour, IEnvironmentUnitDefinition
    {
        public BaseUnitStats Stats;
        public int AllyIdx = 1;

        [Serializable]
        public class EnvironmentViewConfig : IEnvironmentViewDefinition
        {
            public EnvironmentUnitTypes EnvType;
            public string EnvArtId;
            public string EnvSubArtId;

            public EnvironmentUnitTypes Type { get { return EnvType; } }
            public string ArtId { get { return EnvArtId; } }
            public string SubArtId { get { return EnvSubArtId; } }
        }
        public Vector2 Position;
        public MonoAbilitiesDefinition Abilities;
        public EnvironmentViewConfig EnvViewConfig;

        public IUnitStats BattleDefinition {
            get {
                // Each read builds a new UnitStats from Stats and then gives it this component's
                // abilities definition.
                var newStats = new BattleExtension.Configuration.UnitStats(Stats);
                newStats.Abilities = Abilities; // Abilitites has to be the monoconfig
                return newStats;
            }
        }
        public IEnvironmentViewDefinition ViewDefinition { get { return EnvViewConfig; } }
        public int AllyIndex { get { return AllyIdx; } }
        /// <summary>
        /// The int cast truncates toward zero, so a Position of (2.7, -0.5) gives X 2 and Y 0.
        /// </summary>
        public int X { get { return (int)Position.x; } }
        public int Y { get { return (int)Position.y; } }
    }
}
