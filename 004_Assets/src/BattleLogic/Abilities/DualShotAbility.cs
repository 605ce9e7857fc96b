/*
 * Gives a ranged unit a single-use shot that hits one enemy, or one enemy plus an attackable unit
 * next to it. Targets come from an AttackBFS search out to the unit's range. Each chosen set of
 * tiles becomes one AttackAction per tile, run as a SequenceAction inside an AbilityAction.
 * EmitEvent later packs the events batched while that action ran into one DualShotEvent.
 * InvalidCastsFrom separately marks distant targets as RangeInMelee when an enemy stands adjacent.
 */
using HeroLinq;
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Abilities
{
    public class DualShot : SingleUseAbility
    {
        /// <summary>
        /// Gets the attack strategy.
        /// </summary>
        /// <value>The attack strategy.</value>
        public BFS AttackStrategy { get; set; }

        /// <summary>
        /// The unit passed to the constructor, kept with its SimpleRanged type so that Range and
        /// PhysicalDamagePrediction are reachable.
        /// </summary>
        public SimpleRanged Ranged { get; private set; }

        public DualShot (SimpleRanged unit) : base (unit) 
        {
            Ranged = unit;
            AttackStrategy = new AttackBFS (unit);
        }

        /// <summary>
        /// When at least one attackable enemy stands on a connected neighbor, every other
        /// attackable tile within Ranged.Range is returned as RangeInMelee; with no adjacent enemy
        /// nothing is invalid. Example: one enemy adjacent and two more three tiles away give two
        /// invalid actions, one for each distant enemy.
        /// </summary>
        public IEnumerable<IInvalidAction > InvalidCastsFrom (ITile tile, Board board) {
            ITile[] meleeEnemies = tile.ConnectedNeighbors ().AttackableBy (Ranged, board).ToArray();

            if (meleeEnemies.Length > 0) {
                ITile[] rangeEnemies = new BFS ().Start (tile, Ranged.Range, board).AttackableBy (Ranged, board).ToArray ();
                HashSet<ITile> possiblyBlockedTiles = new HashSet<ITile> (rangeEnemies);
                // Adjacent enemies can still be hit, so they are removed and only the distant
                // targets are left to mark.
                possiblyBlockedTiles.ExceptWith (meleeEnemies);
                return possiblyBlockedTiles.Select<ITile, IInvalidAction> (enemyTile => {
                    return new InvalidAction (enemyTile, InvalidActionType.RangeInMelee);
                });
            } else {
                return Enumerable.Empty<IInvalidAction>();
            }
        }

        public override IEnumerable<ITile> ZoneOfTerror (ITile tile, Board board) {
            return AttackStrategy.Start (tile, Ranged.Range, board);
        }

        /// <summary>
        /// Builds one AttackAction per tile of to, in order, against the unit on that tile. The
        /// first tile becomes the AbilityAction's target, so to needs at least one tile.
        /// </summary>
        public override TileObjectAction BuildActionTo (ITile from, IEnumerable<ITile> to, Board board) {
            IEnumerator<ITile> tileEnumerator = to.GetEnumerator ();
            List<AttackAction> attackActions = new List<AttackAction> ();
            while (tileEnumerator.MoveNext ()) {
                AttackAction theAction = new AttackAction (Owner, tileEnumerator.Current.GetContent (board) as BaseUnit);
                attackActions.Add (theAction);
            }
            AbilityAction theAbilityAction = new AbilityAction (Owner, to.First (), this, new SequenceAction (attackActions.ToArray()));
            return theAbilityAction;
        }

        public override IEnumerable<ITargetable> ValidCastTiles (ITile tile, Board board) {
            // Reach here comes from tile.RangeFor(Ranged), while ZoneOfTerror and InvalidCastsFrom
            // use Ranged.Range.
            int range = tile.RangeFor(Ranged);
            IEnumerable<ITile> landingTiles = AttackStrategy.Start (tile, range, board);
            IEnumerable<ITargetable> results = landingTiles.AttackableBy (Owner, board).Select<ITile, ITargetable>(atile => atile.GetContent(board));
            return results;
        }

        /// <summary>
        /// Predicts each valid target as if it were hit alone by the unit's plain physical attack
        /// from tile. Dictionary.Add allows only one entry per target unit.
        /// </summary>
        public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn (ITile tile, Board board) {
            Dictionary<BaseUnit, DamagePrediction> results = new Dictionary<BaseUnit, DamagePrediction> ();
            foreach (ITargetable target in ValidCastTiles(tile, board)) {
                BaseUnit theTargetUnit = target as BaseUnit;
                results.Add (theTargetUnit, Ranged.PhysicalDamagePrediction(theTargetUnit, tile));
            }
            return results;
        }

        /// <summary>
        /// Each non-environment target gets a single-shot action. It also gets one two-shot action
        /// for each attackable neighbor that is itself a valid target, is not owned by the caster's
        /// owner, and is not an environment unit allied to that owner. Two adjacent enemies A and B
        /// therefore give A, B, A+B and B+A.
        /// </summary>
        public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board) {
            IEnumerable<ITargetable> validUnits = ValidCastTiles (tile, board);
            List<TileObjectAction> results = new List<TileObjectAction>();
            foreach (ITargetable validUnit in validUnits) {
                if (validUnit is BaseUnit && !(validUnit is EnvironmentUnit)) {
                    BaseUnit theUnit = validUnit as BaseUnit;
                    IEnumerable<ITile> tiles = Enumerable.Repeat<ITile>( theUnit.CurrentTile, 1);
                    TileObjectAction tileObjectAction = BuildActionTo(tile, tiles, board);
                    results.Add (tileObjectAction);
                    foreach (var item in theUnit.CurrentTile.AttackableNeighbors(board)) {
                        if (item is BaseUnit) {
                            BaseUnit relatedUnit = item as BaseUnit;
                            bool isRelatedUnitValid = relatedUnit.Owner != Ranged.Owner && validUnits.Contains<ITargetable>(relatedUnit);
                            if (relatedUnit is EnvironmentUnit) {
                                EnvironmentUnit relatedUnitEnvironment = relatedUnit as EnvironmentUnit;
                                if (relatedUnitEnvironment.Ally == Ranged.Owner) {
                                    isRelatedUnitValid = false;
                                }
                            }
                            if (isRelatedUnitValid) {
                                TileObjectAction biggerTileObjectAction = BuildActionTo(tile, tiles.Concat(Enumerable.Repeat<ITile>(relatedUnit.CurrentTile, 1)), board);
                                results.Add (biggerTileObjectAction);
                            }
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Ends event batching and wraps the collected SequenceEvent in one DualShotEvent, which is
        /// emitted and returned; returns null when the owner has no dispatcher.
        /// </summary>
        public override IGameStateEvent EmitEvent (AbilityAction abilityAction) {   
            if (Owner.EventDispatcher != null) {
                SequenceEvent batch = Owner.EventDispatcher.StopBatching();
                DualShotEvent abilityEvent = new DualShotEvent (Owner, batch);
                Owner.EventDispatcher.EmitEvent (abilityEvent);   
                return abilityEvent;
            }
            return null;
        }
    }
}
