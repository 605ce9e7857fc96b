/*
 * Single-use ability that plants a tree on an empty, movable tile within Range of the caster. A
 * cast becomes an AbilityAction wrapping a SequenceAction with one SpawnUnitAction, which receives
 * InstantiateNewTree as its factory. The tree belongs to the caster's player, has TreeHP, and
 * carries a heal passive using Bonus and a removal passive set to RemoveAfterTurns. Damage
 * predictions treat each empty cast tile plus its movable neighbours as the healed area.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Abilities
{
	public class TreeOfHealingAbility : SingleUseAbility
	{
		private MovementBFSFlyingIgnoringCurrentTile findTargetsStrategy;

		public int Range = 2;
		public double Bonus = 0.2;
		public int TreeHP = 1;
		public int RemoveAfterTurns = 5;

		public HeroBattleState State { get; private set; }


		/// <summary>
		/// The TreeHP and RemoveAfterTurns parameters share the field names, so those two
		/// assignments need this; every field default is overwritten here.
		/// </summary>
		public TreeOfHealingAbility (SimpleRanged unit, HeroBattleState state, int range, double bonus, int TreeHP, int RemoveAfterTurns) : base (unit)
		{
			State = state;
			findTargetsStrategy = new MovementBFSFlyingIgnoringCurrentTile (unit);
			Range = range;
			Bonus = bonus;
			this.RemoveAfterTurns = RemoveAfterTurns;
			this.TreeHP = TreeHP;
		}

		public override IEnumerable<ITile> ZoneOfTerror (ITile tile, Board board)
		{
			return findTargetsStrategy.Start (tile, Range, board).Where (t => t.Movable);
		}

		public override TileObjectAction BuildActionTo (ITile from, IEnumerable<ITile> on, Board board)
		{
			// Only the first target tile is used; an empty sequence makes First throw.
			return CastTreeOfHealing (on.First (), board);
		}

		public IEnumerable<ITile> TargetsFrom (ITile from, Board boardb)
		{
			// The tile itself followed by its neighbours, keeping the movable ones: the area
			// counted as healed by a tree standing on from.
			var targets = (Enumerable.Repeat (from, 1).Concat (from.Neighbors ())).Where (t => t.Movable);
			return targets;
		}

		public override IEnumerable<TileObjectAction> ValidCastsOn (ITile tile, Board board)
		{
			return ValidCastTiles (tile, board).Select (t => CastTreeOfHealing (t as ITile, board)).OfType<TileObjectAction> ();
		}

		public override IEnumerable<ITargetable> ValidCastTiles (ITile tile, Board board)
		{
			return findTargetsStrategy.Start (tile, Range, board).Where (t => t.Movable && t.IsEmpty (board)).OfType<ITargetable> ();
		}

		/// <summary>
		/// True when the caster's player owns the target and the target is not an environment unit
		/// allied to another player, or when the caster is itself an environment unit allied to the
		/// target's owner.
		/// </summary>
		public bool WouldHeal (BaseUnit target)
		{
			bool canBeHealedByEnv = (target is EnvironmentUnit) && (target as EnvironmentUnit).Ally != Owner.Owner;
			bool canHealEnemies = target.Owner == Owner.Owner && !canBeHealedByEnv;
			bool myselfEnv = Owner is EnvironmentUnit && (Owner as EnvironmentUnit).Ally == target.Owner;

			if (canHealEnemies || myselfEnv)
				return true;

			return false;
		}

		public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn (ITile tile, Board board)
		{
			Dictionary<BaseUnit, DamagePrediction> predictions = new Dictionary<BaseUnit, DamagePrediction> ();
			var targets = ValidCastTiles (tile, board).OfType<ITile> ()
				.SelectMany (t => TargetsFrom (t, board)).Select (t => t.GetContent (board)).OfType<BaseUnit> ();
			foreach (var target in targets) {
				// A unit next to several candidate tiles is predicted only once; its first
				// occurrence wins.
				if (!predictions.ContainsKey (target) && WouldHeal (target)) {
					// Healing is a negative damage value, truncated toward zero: Bonus 0.2 with
					// HP() 47 gives -9.4, stored as -9.
					int healingNumber = (int)(-Bonus * target.DamageSystem.HP ());
					predictions.Add (target, new DamagePrediction (healingNumber, healingNumber, 0, 0, DamageType.Magical));
				}
			}
			return predictions;
		}

		private BaseUnit InstantiateNewTree ()
		{
			var newUnit = new EnvironmentUnit (Owner.Owner, null, null, null, 0, TreeHP, 0, 0, UnitClass.Environment, State.EventDispatcher);
			newUnit.PassiveAbilities.Add (new TreeHealAbility (State, newUnit, Bonus));
			newUnit.PassiveAbilities.Add (new RemoveAfterTurns (State, newUnit, RemoveAfterTurns));
			return newUnit;
		}

		TileObjectAction CastTreeOfHealing (ITile tile, Board board)
		{
			// The factory, not a built unit, goes to the spawn action, together with the
			// environment player.
			var actions = new TileObjectAction[] { new SpawnUnitAction (State.EnvironmentPlayer, InstantiateNewTree, tile, this) };
			var action = new AbilityAction (Owner, tile, this, new SequenceAction (actions));
			return action;
		}

		public override IGameStateEvent EmitEvent (AbilityAction abilityAction)
		{
			// Closes the dispatcher's current batch and wraps the collected events in one
			// TreeOfHealingEvent; without a dispatcher nothing is emitted and null is returned.
			if (Owner.EventDispatcher != null) {
				var events = Owner.EventDispatcher.StopBatching ();
				var gameEvent = new TreeOfHealingEvent (Owner, events);
				Owner.EventDispatcher.EmitEvent (gameEvent);
				return gameEvent;
			}
			return null;
		}
	}
}
