/*
 * Plays back one assigned action of any kind. Play returns it once and clears it, then gives null
 * until the next AssignAction.
 */
using BattleLogic;
using BattleLogic.Actions;

namespace BattleExtension
{
	public class Replay : BaseHeroPlayer
	{
		private PlayerAction _nextAction;

		public Replay ()	{

		}

		public void AssignAction(PlayerAction action)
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
