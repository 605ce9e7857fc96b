/*
 * Gives a unit a passive counterattack. When the owner is hit by a living attacker on a connected
 * adjacent tile and counters remain, a magical attack back at that attacker is queued as a battle
 * side effect. The counter budget refills to NumCountersPerTurn at a turn change that happens
 * while the owner's player is current. EmitEvent closes the owner's event batch and emits a
 * CounteredEvent that wraps the summed result.
 */
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Actions;
using BattleLogic.Coordinates;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Abilities
{
    public class CounterShockAbility : IAbility, IPassiveAbility, IEventAwareAbilty
	{
		private HeroBattleState battleState;

		public double DamageFactor;
		public int NumCountersPerTurn;

		private int CountersLeft;

		public CounterShockAbility(BaseUnit unit, HeroBattleState battleState, double damageFactor, int numCountersPerTurn)
		{
			Owner = unit;

			this.battleState = battleState;

			DamageFactor = damageFactor;
			NumCountersPerTurn = numCountersPerTurn;

			CountersLeft = NumCountersPerTurn;

			// Subscriptions are made in the constructor, so each instance listens from creation
			// onward.
			HookToEvents();
		}
			
		public BaseUnit Owner { get; private set; }

		public bool Used {
			// Used turns true once the counters for this turn are spent; writes through the setter
			// have no effect.
			get { return !(CountersLeft > 0); }
			protected set {
				//Intentionlly blank
			}
		}

		private void HookToEvents()
		{
			Owner.OnHitEventHandler.AddAction(AddGotHitSideEffect);
			battleState.OnTurnWillChangeEventHandler.AddAction(_ => ResetCounter());
		}

		private void ResetCounter()
		{
			// The check is made on the turn-will-change event, so the refill happens only when the
			// owner's player is current at that moment.
			if(battleState.CurrentPlayer() == Owner.Owner)
				CountersLeft = NumCountersPerTurn;
		}
			
		private void AddGotHitSideEffect(BaseUnit attacker)
		{
			bool isAdjacent = false;

			// Adjacency needs both a hex distance of at most 1 and a symmetric connection. A null
			// attacker leaves isAdjacent false, which also keeps the dead check below from
			// touching it.
			if (attacker != null && HexMath.Distance (attacker.CurrentTile, Owner.CurrentTile) <= 1 &&
			    ITileHelpers.AreSymetricallyConnected (Owner.CurrentTile, attacker.CurrentTile)) {
				isAdjacent = true;
			}

			if (CountersLeft > 0) {
				if (isAdjacent && !attacker.DamageSystem.IsDead ()) {
					// The counter is spent when the counterattack is queued, not when it resolves.
					CountersLeft--;
					var baseAction = BuildActionTo (Owner.CurrentTile, new List<ITile> { attacker.CurrentTile }, battleState.Board);
					var sequenceAction = new SequenceAction (new List<TileObjectAction> { baseAction }, Owner);
					var abilityAction = new AbilityAction (Owner, Owner.CurrentTile, this, sequenceAction);

					// The counter is pushed onto the side-effect queue instead of running inside
					// the hit handler.
					battleState.ActionSideEffects.PushAction (abilityAction);
				}
			}
		}

        public IGameStateEvent EmitEvent(AbilityAction abilityAction)
        {
            if (Owner.EventDispatcher != null)
            {
                var summedEvent = Owner.EventDispatcher.StopBatching();
                var counteredEvent = new CounteredEvent(Owner, summedEvent);
                Owner.EventDispatcher.EmitEvent(counteredEvent);
                return counteredEvent;
            }
            else
            {
                return null;
            }
        }

		private TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> to, Board board)
		{
            // DamageFactor scales the magical counter; the target is the occupant of the first
            // tile in to.
            return new MagicalAttackAction(Owner, to.First().GetContent(board) as BaseUnit, 0, DamageFactor);
		}
	}
}
