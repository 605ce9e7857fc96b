/*
 * Lets a ranged unit plant a corrupting tree on an empty, movable tile within Range of a chosen
 * tile. ValidCastTiles finds the tiles, and ValidCastsOn and BuildActionTo wrap each in an
 * AbilityAction holding a spawn action. That action receives InstantiateNewTree as its factory,
 * which builds a tree owned by the caster's owner and gives it TreeCorruptAbility and
 * RemoveAfterTurns. AllMinDamagePredictionsOn estimates harm to units on or next to the candidate
 * tiles, with WouldHarm deciding who counts as an enemy.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace BattleLogic.Abilities
{

	using BattleLogic.Players;
	using BattleLogic.Units;
	using BattleLogic.Tiles;
	using BattleLogic.Actions;
	using BattleLogic;
	public class TreeOfCorruptionAbility : SingleUseAbility
	{

		/// <summary>
		/// The defaults here are always overwritten by the constructor arguments.
		/// </summary>
		public int Range = 2;
		public double Bonus = 0.20;
		public int TreeHP = 1;
		public int RemoveAfterTurns = 5;


		/// <summary>
		/// The breadth-first search is built once in the constructor and shared by ZoneOfTerror and
		/// ValidCastTiles.
		/// </summary>
		MovementBFSFlyingIgnoringCurrentTile findTargetsStrategy;
		public HeroBattleState State { get; private set; }

		public TreeOfCorruptionAbility (SimpleRanged unit, HeroBattleState state, int range, double bonus, int TreeHP, int RemoveAfterTurns) : base (unit)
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
			// The two null arguments are passed through to the search unchanged. This result keeps
			// only movable tiles and does not require them to be empty, unlike ValidCastTiles.
			return findTargetsStrategy.Start (tile, Range, board, null, null)
				.Where (t => t.Movable);
		}

		public override TileObjectAction BuildActionTo (ITile from, IEnumerable<ITile> on, Board board)
		{
			// Only the first tile of on is used. An empty sequence makes First throw
			// InvalidOperationException.
			return CastTreeOfCorruption (on.First (), board);
		}

		public IEnumerable<ITile> TargetsFrom (ITile from, Board boardb)
		{
			// The result is the given tile followed by its neighbors, with non-movable tiles
			// dropped. The board argument is not read.
			var targets = Enumerable.Repeat (from, 1).Concat (from.Neighbors ()).Where (t => t.Movable);
			return targets;
		}

		public override IEnumerable<TileObjectAction> ValidCastsOn (ITile tile, Board board)
		{
			return ValidCastTiles (tile, board).Select (t => CastTreeOfCorruption (t as ITile, board)).OfType<TileObjectAction> ();
		}

		public override IEnumerable<ITargetable> ValidCastTiles (ITile tile, Board board)
		{
			
			return findTargetsStrategy.Start (tile, Range, board, null, null)
				.Where (t => t.Movable && t.IsEmpty (board))
				.OfType<ITargetable> ();
		}

		public bool WouldHarm (BaseUnit target)
		{
			// An environment unit whose Ally differs from the caster's owner counts as an enemy,
			// even when its Owner matches.
			bool envEnvAlly = target is EnvironmentUnit && (target as EnvironmentUnit).Ally != this.Owner.Owner;
			bool sameTeam = target.Owner == Owner.Owner && !envEnvAlly;

			// An environment caster spares units owned by the player it is allied with.
			bool environmentMixed = Owner is EnvironmentUnit && (Owner as EnvironmentUnit).Ally == target.Owner;

			if (sameTeam || environmentMixed) {
				return false;
			}

			return true;
		}

		public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn (ITile tile, Board board)
		{

			var dictionary = new Dictionary<BaseUnit, DamagePrediction> ();

			// A unit next to several candidate tiles shows up several times here. The ContainsKey
			// check below keeps only its first prediction.
			var targets = ValidCastTiles (tile, board).OfType<ITile> ()
				.SelectMany (t => TargetsFrom (t, board))
				.Select (t => t.GetContent (board)).OfType<BaseUnit> ();
			
			foreach (var target in targets) {

				if (!dictionary.ContainsKey (target) && WouldHarm (target)) {

					// The prediction is the negated fraction of current HP, truncated toward zero.
					// For example, Bonus 0.20 and HP 47 give -9.4, which becomes -9.
					var damageHp = (int)(-Bonus * target.DamageSystem.HP ());
					dictionary.Add (target, new DamagePrediction (damageHp, damageHp, 0, 0, DamageType.Magical));

				}

			}

			return dictionary;
		}

		BaseUnit InstantiateNewTree ()
		{
			
			// The tree takes the caster's owner as its Owner, TreeHP as its hit points and the
			// battle's event dispatcher.
			EnvironmentUnit tree = new EnvironmentUnit (Owner.Owner, null, null, null, 0, TreeHP, 0, 0, UnitClass.Environment, State.EventDispatcher);
			tree.PassiveAbilities.Add (new TreeCorruptAbility (this.State, tree, Bonus));
			tree.PassiveAbilities.Add (new RemoveAfterTurns (State, tree, this.RemoveAfterTurns));
			return tree;
		}

		TileObjectAction CastTreeOfCorruption (ITile tile, Board board)
		{
			TileObjectAction[] actions = new TileObjectAction[] {
				new SpawnUnitAction (State.EnvironmentPlayer, InstantiateNewTree, tile, this)
			};

			AbilityAction action = new AbilityAction (Owner, tile, this, new SequenceAction (actions));
			return action;
		}

		public override IGameStateEvent EmitEvent (AbilityAction abilityAction)
		{
			if (Owner.EventDispatcher != null) {

				// Closes the dispatcher's open batch and nests the collected events inside the
				// TreeOfCorruptionEvent. Without a dispatcher, null is returned.
				SequenceEvent ev = Owner.EventDispatcher.StopBatching ();

				TreeOfCorruptionEvent corruptionEvent = new TreeOfCorruptionEvent (Owner, ev);
				Owner.EventDispatcher.EmitEvent (corruptionEvent);
				return corruptionEvent;

			}

			return null;
		}
	}
}
