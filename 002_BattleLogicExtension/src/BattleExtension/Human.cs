/*
 * Holds one assigned tile-object action that Play returns once, then null until AssignAction is
 * called again.
 */
using BattleLogic;
using BattleLogic.Actions;

namespace BattleExtension
{
	public class Human : BaseHeroPlayer
	{
		private TileObjectAction _nextAction;

		public Human ()	{

		}

		public void AssignAction(TileObjectAction action)
		{
			_nextAction = action;
		}

		public override PlayerAction Play (HeroBattleState state)
		{
			var action = _nextAction;
			_nextAction = null;
			return action;
		}
	}
}
