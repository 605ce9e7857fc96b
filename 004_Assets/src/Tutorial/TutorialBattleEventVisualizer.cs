/*
 * Each battle event reaches OnGameStateEvent, and the event's Accept calls the Visit overload for
 * its own type, so the event's type alone picks the handler. Every handled case ends in one
 * HandleTutorialGameAction call with an empty id. The six attack or ability events go through
 * AbilityUsedBy, which drops those whose attacker's Owner is not a BattleExtension.Human. Visits
 * with empty bodies send nothing.
 */
using BattleLogic;
using BattleLogic.Units;

namespace Tutorial
{
	/// <summary>
	/// Tells the tutorial what happens in the battle: a new turn, the end of the battle, and an attack or ability
	/// of the player's units (the game actions ChangeTurn, BattleFinished and AbilityUsed).
	/// </summary>
	public class TutorialBattleEventVisualizer : IGameStateEventListener, IGameStateVisitor
	{
		/// <summary>
		/// The controller that every forwarded action goes to; assigned only by the constructor.
		/// </summary>
		private TutorialController _tutorial;

		public TutorialBattleEventVisualizer(TutorialController tutorial)
		{
			_tutorial = tutorial;
		}

		/// <summary>
		/// The event's Accept picks the overload; a null event throws here.
		/// </summary>
		public void OnGameStateEvent(IGameStateEvent gameEvent)
		{
			gameEvent.Accept(this);
		}

		/// <summary>
		/// A null attacker sends nothing. The action carries no id, so tutorial steps learn only
		/// that some ability was used, not which one or by whom.
		/// </summary>
		private void AbilityUsedBy(BaseUnit attacker)
		{
			if (attacker != null && attacker.Owner is BattleExtension.Human)
			{
				_tutorial.HandleTutorialGameAction(TutorialGameAction.AbilityUsed, string.Empty);
			}
		}

		#region IGameStateVisitor implementation

		public void Visit(UnitAttackedEvent gameEvent)
		{
			AbilityUsedBy(gameEvent.Attacker);
		}

		public void Visit(UnitMovedEvent gameEvent)
		{
		}

		/// <summary>
		/// Sent on every turn change, whichever side's turn begins, with no owner check.
		/// </summary>
		public void Visit(TurnChangedEvent gameEvent)
		{
			_tutorial.HandleTutorialGameAction(TutorialGameAction.ChangeTurn, string.Empty);
		}

		/// <summary>
		/// Sent whatever the battle's outcome.
		/// </summary>
		public void Visit(GameEndedEvent gameEvent)
		{
			_tutorial.HandleTutorialGameAction(TutorialGameAction.BattleFinished, string.Empty);
		}

		public void Visit(SequenceEvent gameEvent)
		{
		}

		public void Visit(PushedBackEvent gameEvent)
		{
			AbilityUsedBy(gameEvent.Attacker);
		}

		public void Visit(LanceDancedEvent gameEvent)
		{
			AbilityUsedBy(gameEvent.Attacker);
		}

		public void Visit(NovaEvent gameEvent)
		{
			AbilityUsedBy(gameEvent.Attacker);
		}

		public void Visit(HealEffectEvent gameEvent)
		{
		}

		public void Visit(FireEffectActivatedEvent gameEvent)
		{
		}

		public void Visit(FireEffectDeactivatedEvent gameEvent)
		{
		}

		public void Visit(RainOfFireEvent gameEvent)
		{
			AbilityUsedBy(gameEvent.Attacker);
		}

		public void Visit(UnitAddedEvent gameEvent)
		{
		}

		public void Visit(UnitRemovedEvent gameEvent)
		{
		}

		public void Visit(RetributionEvent gameEvent)
		{
			AbilityUsedBy(gameEvent.Attacker);
		}

		public void Visit(CollectItemEvent gameEvent)
		{
		}

		public void Visit(ExplodeEvent gameEvent)
		{
		}

		public void Visit(MortarEvent gameEvent)
		{
		}

		public void Visit(DualShotEvent gameEvent)
		{
		}

		public void Visit(AttackedEmptyTileEvent gameEvent)
		{
		}

		public void Visit(CripplingShotEvent gameEvent)
		{
		}

		public void Visit(FuriousWhirlwindEvent gameEvent)
		{
		}

		public void Visit(BuffChangedEvent gameEvent)
		{
		}

		public void Visit(BonusPostMultiplierChangedEvent gameEvent)
		{
		}

		public void Visit(CounteredEvent gameEvent)
		{
		}

		public void Visit(ChainLightingEvent gameEvent)
		{
		}

		public void Visit(MonsterSlayerEvent gameEvent)
		{
		}

		public void Visit(LockEvent gameEvent)
		{
		}

		public void Visit(TreeOfHealingEvent gameEvent)
		{
		}

		public void Visit(TreeHealedEvent gameEvent)
		{
		}

		public void Visit(DevourEvent gameEvent)
		{
		}

		public void Visit(SlamEvent gameEvent)
		{
		}

		public void Visit(DeviousStrikeEvent gameEvent)
		{
		}

		public void Visit(WeaknessEvent gameEvent)
		{
		}

		public void Visit(TreeOfCorruptionEvent gameEvent)
		{
		}

		public void Visit(TreeCorruptedEvent gameEvent)
		{
		}

		public void Visit(DamageReceivedEvent gameEvent)
		{
		}

		public void Visit(BloodFrenzyActivatedEvent gameEvent)
		{
		}
		#endregion
	}
}
