/*
 * One side of a battle: its player type, its placement type and the unit definitions it brings.
 */
using BattleExtension.Enumerations;
using System.Collections.Generic;

namespace BattleExtension.Configuration
{
	public interface IPlayerDefinition
	{
		PlayerTypes Type { get; }
		PlacementTypes Placement { get; }

		IEnumerable<IUnitDefinition> Units { get; }
	}
}
