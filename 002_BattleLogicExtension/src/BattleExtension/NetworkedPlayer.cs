/*
 * Supplies a remote player's actions from a first-in, first-out queue. Each Play takes the oldest
 * queued action, or returns null when none is waiting.
 */
using BattleLogic;
using BattleLogic.Actions;
using System.Collections.Generic;

namespace BattleExtension
{
	public class NetworkedPlayer : BaseHeroPlayer
	{
		private Queue<PlayerAction> _networkActions = new Queue<PlayerAction>();
		
		public NetworkedPlayer () {
			
		}
		
		public void ProcessNetworkOperation(BattleOperation operation) {
							
		}
		
		public override PlayerAction Play (HeroBattleState state)
		{
			return _networkActions.Count > 0 ? _networkActions.Dequeue() : null;
		}		
	}
}
