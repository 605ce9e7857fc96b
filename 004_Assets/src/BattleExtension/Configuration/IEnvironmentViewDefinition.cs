/*
 * Display data for an environment unit: its type enum plus ArtId and SubArtId strings.
 */
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
	public interface IEnvironmentViewDefinition
	{
		EnvironmentUnitTypes Type { get; }

		string ArtId { get; }

		string SubArtId { get; }
	}
}
