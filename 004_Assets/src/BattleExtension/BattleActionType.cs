/*
 * Enumerates battle action kinds; members take implicit values from zero upward.
 */
namespace BattleExtension
{
	public enum BattleActionType
	{
		Move,
		Attack
	}
}
