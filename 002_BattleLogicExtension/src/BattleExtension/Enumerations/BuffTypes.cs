/*
 * Names four buff kinds; three of them share names with tile types.
 */
namespace BattleExtension.Enumerations
{
	public enum BuffTypes
	{
		Village
	,	Fire
	,	Forest
	,	Tower
	}
}
