using BattleLogic.Abilities;

namespace BattleLogic
{
	/// <summary>
	/// How a unit came onto the board during the battle: the ability that spawned it.
	/// </summary>
	public class SpawnContext
	{
		public IAbility Ability;

		/// <summary>
		/// Only stores the ability; nothing is checked here.
		/// </summary>
		public SpawnContext(IAbility ability)
		{
			this.Ability = ability;
		}
	}
}
