/*
 * The setup for each player: player type, placement type and the player's unit definitions.
 */
using System.Collections.Generic;
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
    public interface IPlayerDefinition
    {
        PlayerTypes Type { get; }
        
        PlacementTypes Placement { get; }

        IEnumerable<IUnitDefinition> Units { get; }
    }
}
