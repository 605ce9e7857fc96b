/*
 * Makes a unit deal fixed damage to the unit on each tile around it when it dies. The constructor
 * hooks the owner's death handler. On death, each neighboring unit gets a SpecificAttackAction for
 * DamageToDeal, and these are grouped into a SequenceAction inside an AbilityAction. That action
 * is pushed onto the battle state's side-effect queue instead of being run directly. EmitEvent
 * then packs the events batched during that action into one ExplodeEvent.
 */
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.Abilities;

namespace BattleLogic.Abilities
{
    public class ExplodeOnDeath : IAbility, IPassiveAbility, IEventAwareAbilty
    {
        public BaseUnit Owner { get; private set; }
        public int DamageToDeal;

        HeroBattleState battleState;
        public ExplodeOnDeath(BaseUnit unit, HeroBattleState battleState, int damageToDeal)
        {
            Owner = unit;
            this.battleState = battleState;
            DamageToDeal = damageToDeal;
            InitEvents();
        }

        private void InitEvents()
        {
            // Registered once for each instance, so two ExplodeOnDeath objects on one unit would
            // each push an explosion.
            Owner.OnDeathEventHandler.AddAction(x => ExplodeSideEffect());
        }

        private void ExplodeSideEffect()
        {
            // The owner's tile is read at death time, and targets are found from there on
            // battleState.Board.
            var tile = Owner.CurrentTile;
            var tileObjActions = ValidCastsOn(tile, battleState.Board);
            SequenceAction action = new SequenceAction (tileObjActions, Owner);
            AbilityAction abilityAction = new AbilityAction(Owner, Owner.CurrentTile, this, action);
            battleState.ActionSideEffects.PushAction(abilityAction);
        }

        public IGameStateEvent EmitEvent(AbilityAction abilityAction)
        {
            if (Owner.EventDispatcher != null)
            {
                SequenceEvent batchedEvents = Owner.EventDispatcher.StopBatching();
                var theEvent = new ExplodeEvent(Owner, batchedEvents);
                Owner.EventDispatcher.EmitEvent(theEvent);
                return theEvent;
            }
            return null;
        }

        public TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> to, Board board)
        {
            // Only the first tile is used, and the damage is the fixed DamageToDeal rather than a
            // value computed from stats.
            return new SpecificAttackAction(Owner, to.First().GetContent(board) as BaseUnit, DamageToDeal);
        }

        public IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
        {
            // OfType drops empty tiles and non-unit contents, so only units become attack actions.
            return ValidCastTiles(tile, board).OfType<BaseUnit>().Select (target => {
                return BuildActionTo (tile, Enumerable.Repeat<ITile> (target.CurrentTile, 1), board);
            }).ToArray();
        }

        public IEnumerable<ITargetable> ValidCastTiles (ITile tile, Board board) {
            return TargetsFrom (tile, board).Select<ITile, ITargetable> (t => t.GetContent (board));
        }

        /// <summary>
        /// Uses all Neighbors, not only connected ones, and does not check owners, so the owner's
        /// allies next to it are hit too.
        /// </summary>
        public IList<ITile> TargetsFrom(ITile from, Board board)
        {
            return from.Neighbors();
        }

        public Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board)
        {
            IEnumerable<BaseUnit> unitTargets = ValidCastTiles (tile, board).OfType<BaseUnit> ();
            Dictionary<BaseUnit, DamagePrediction> results = new Dictionary<BaseUnit, DamagePrediction> ();
            foreach (var item in unitTargets)
            {
                SpecificAttackAction action = BuildActionTo (tile, Enumerable.Repeat<ITile> (item.CurrentTile, 1), board) as SpecificAttackAction;
                // The prediction comes from the action itself, with null passed as its second
                // argument.
                DamagePrediction prediction = action.MyDamagePrediction(tile, null);
                results.Add (item, prediction);
            }
            return results;
        }
    }
}
