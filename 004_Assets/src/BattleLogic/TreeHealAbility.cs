/*
 * A passive ability that, on each non-environment player's turn change, heals allied units next to
 * its tree. It uses the same team rules as TreeCorruptAbility, with the condition inverted.
 * Healing events are batched into one TreeHealedEvent, which is emitted only if something was
 * healed. It subscribes on construction and unsubscribes when its tree is removed.
 */
namespace BattleLogic
{
	using BattleLogic.Abilities;
	using BattleLogic.Units;
	using BattleLogic.Players;
	using BattleLogic.Tiles;
	public class TreeHealAbility : IAbility, IPassiveAbility
	{
		HeroBattleState state;
		BaseUnit unit;
		public double HealBonus;
		public TreeHealAbility (HeroBattleState state, BaseUnit unit, double healBonus)
		{
			this.state = state;
			this.unit = unit;
			HealBonus = healBonus;
			state.OnTurnWillChangeEventHandler.AddAction (OnTurnChanged);
			unit.OnRemoveFromBoardEventHandler.AddAction (OnRemovedTree);
		}

		private void OnTurnChanged (HeroBattleState state)
		{
			if (state.CurrentPlayer () != state.EnvironmentPlayer) {
				Heal ();
			}
		}

		private void Heal ()
		{
			if (state.EventDispatcher != null) {
				state.EventDispatcher.StartBatching ();
			}
			bool treeHealed = false;
			foreach (ITile neighbor in unit.CurrentTile.Neighbors()) {
				BaseUnit healed = neighbor.GetContent (state.Board) as BaseUnit;
				if (healed != null) {
					bool envEnvAlly = healed is EnvironmentUnit && unit is EnvironmentUnit && (unit as EnvironmentUnit).Ally != (healed as EnvironmentUnit).Ally;
					bool sameTeam = healed.Owner == unit.Owner && !envEnvAlly;
					bool environmentMixed = unit is EnvironmentUnit && (unit as EnvironmentUnit).Ally == healed.Owner;
					// This is the exact complement of the enemy test in TreeCorruptAbility, so
					// every neighbor is either healed by this ability or damaged by that one.
					if ((sameTeam || environmentMixed)) {
						treeHealed = HealUnit (healed) ? true : treeHealed;
					}
				}
			}
			if (state.EventDispatcher != null) {
				// Every StartBatching is paired with a StopBatching here, whether or not anything
				// was healed.
				SequenceEvent seq = state.EventDispatcher.StopBatching ();
				if (treeHealed) {

					TreeHealedEvent ev = new TreeHealedEvent (unit, seq);
					state.EventDispatcher.EmitEvent (ev);
				}
			}
		}

		private bool HealUnit (BaseUnit healed)
		{
			
			var originalUnits = healed.DamageSystem.UnitsLeft;
			// HealBonus is handed straight to the damage system, whose Heal returns the HP
			// restored.
			var healedhp = healed.DamageSystem.Heal (HealBonus);
			// The change in UnitsLeft is the number of units restored, for example 3 before and 5
			// after gives 2.
			int unitsHealed = healed.DamageSystem.UnitsLeft - originalUnits;
			if (healedhp > 0) {
				HealEffectEvent ev = new HealEffectEvent (healed, healedhp, unitsHealed);
				if (state.EventDispatcher != null) {
					state.EventDispatcher.EmitEvent (ev);
				}
				return true;
			}
			return false;
		}

		void OnRemovedTree (BaseUnit tree)
		{
			state.OnTurnWillChangeEventHandler.RemoveAction (OnTurnChanged);
		}
	}
}
