/*
 * A passive ability that, each time a turn is about to change away from a non-environment player,
 * damages every hostile unit next to its tree. Each hit is based on the victim's original HP. The
 * per-unit damage events are batched into one TreeCorruptedEvent. The ability subscribes itself
 * when constructed and unsubscribes when its tree leaves the board.
 */
using System;

namespace BattleLogic
{
	using BattleLogic.Abilities;
	using BattleLogic.Units;
	using BattleLogic.Players;
	using BattleLogic.Tiles;
	public class TreeCorruptAbility : IAbility, IPassiveAbility
	{
		HeroBattleState state;
		BaseUnit unit;
		public double DamageBonus;
		public TreeCorruptAbility (HeroBattleState state, BaseUnit unit, double damageBonus)
		{
			this.state = state;
			this.unit = unit;
			DamageBonus = damageBonus;
			state.OnTurnWillChangeEventHandler.AddAction (OnTurnChanged);
			unit.OnRemoveFromBoardEventHandler.AddAction (OnRemovedTree);
		}

		private void OnTurnChanged (HeroBattleState state)
		{
			// Turns belonging to the environment player are skipped, so damage lands once per
			// other player's turn.
			if (state.CurrentPlayer () != state.EnvironmentPlayer) {
				Damage ();
			}
		}

		private void Damage ()
		{
			if (state.EventDispatcher != null) {
				// Batching starts before the loop so that every DamageReceivedEvent emitted in
				// DamageUnit is collected.
				state.EventDispatcher.StartBatching ();
			}
			bool treeCorrupted = false;
			foreach (ITile neighbor in unit.CurrentTile.Neighbors()) {
				BaseUnit damaged = neighbor.GetContent (state.Board) as BaseUnit;
				if (damaged != null) {
					// Two environment units with different Ally values are treated as enemies even
					// when they share an Owner.
					bool envEnvAlly = damaged is EnvironmentUnit && unit is EnvironmentUnit && (unit as EnvironmentUnit).Ally != (damaged as EnvironmentUnit).Ally;
					bool sameTeam = damaged.Owner == unit.Owner && !envEnvAlly;
					bool environmentMixed = unit is EnvironmentUnit && (unit as EnvironmentUnit).Ally == damaged.Owner;
					if ((!sameTeam && !environmentMixed)) {
						// Once treeCorrupted is true it stays true, so one successful hit is
						// enough to emit the summary event.
						treeCorrupted = DamageUnit (damaged) ? true : treeCorrupted;

					}
				}
			}
			if (state.EventDispatcher != null) {
				// The batch is always closed, even when nothing was hit, but the
				// TreeCorruptedEvent is emitted only if some unit lost HP.
				SequenceEvent seq = state.EventDispatcher.StopBatching ();
				if (treeCorrupted) {

					TreeCorruptedEvent ev = new TreeCorruptedEvent (unit, seq);
					state.EventDispatcher.EmitEvent (ev);
				}
			}
		}

		private bool DamageUnit (BaseUnit damaged)
		{
			var oldHp = damaged.DamageSystem.HP ();

			// Math.Round uses banker's rounding. For example, 0.2 × 47 = 9.4 gives 9, and 0.5 × 5
			// = 2.5 gives 2.
			int replacementDamage = (int)Math.Round (DamageBonus * damaged.DamageSystem.OriginalHP);
			damaged.TakeDamage (replacementDamage, unit);

			int newhp = damaged.DamageSystem.HP ();
			// The loss is measured after TakeDamage, so any reduction applied there is reflected.
			// Zero loss emits no event and returns false.
			int hpdifference = oldHp - newhp;

			if (hpdifference > 0) {
				bool killing = damaged.DamageSystem.IsDead ();
				DamagePart[] parts = new DamagePart[] {
					new DamagePart (DamagePartType.Base, hpdifference)
				};

				DamageReceivedEvent ev = new DamageReceivedEvent (DamageReceivedEventType.Corrupt, damaged, hpdifference, killing, parts);

				if (state.EventDispatcher != null) {
					state.EventDispatcher.EmitEvent (ev);
				}
				return true;
			}
			return false;
		}

		void OnRemovedTree (BaseUnit tree)
		{
			// Without this, the handler would keep firing after the tree is gone.
			state.OnTurnWillChangeEventHandler.RemoveAction (OnTurnChanged);

		}
	}
}
