/*
 * Declares attacking a unit, with an optional bonus and an optional stats modifier.
 */
using System;

namespace BattleLogic.Units
{
	public interface IAttacker
	{
		void Attack (BaseUnit attacker, double bonus = 0, Func<IStats,IStats> modifier = null);
	}
}
