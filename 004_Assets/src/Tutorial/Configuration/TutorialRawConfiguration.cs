/*
 * Defines tutorial configuration enums: the kinds of tile on the board, and UI blocking modes that
 * range from any tap skipping to no blocking at all.
 */
using Newtonsoft.Json;
using Alsanor.Foundation.Json;
using LegacyHero;

namespace Tutorial.Configuration
{
	public enum TutorialTileType
	{
		EmptyPlacement,
		Forest,
		Village,
		Swamp,
		Empty,
		FriendlyUnitWithActionLeft,
		EnemyUnit
	}
	
	public enum UIBlockingType
	{
		AnyTapSkips_IgnoringEverything,
		AnyTapSkips_OptionalButtonPress,
		ForceButtonPress,
		NotBlocking
	}
}
