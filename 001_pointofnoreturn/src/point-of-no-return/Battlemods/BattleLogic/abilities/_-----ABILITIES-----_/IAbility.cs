using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using System.Collections.Generic;

namespace BattleLogic.Abilities
{
	public interface IAbility
	{
	}
}
