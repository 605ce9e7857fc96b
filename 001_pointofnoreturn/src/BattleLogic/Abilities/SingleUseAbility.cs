/*
 * Shared base for abilities that can be cast once. It holds the owner and a used flag, and
 * CastsFrom hands out the subclass's casts until Use sets the flag. InvalidAction pairs a tile
 * with the reason a cast toward it is refused, and has factories for two reasons.
 */
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;
using System;
using System.Collections.Generic;

namespace BattleLogic.Abilities
{
    [Serializable]
    public abstract class SingleUseAbility : IActiveAbility
    {
        public SingleUseAbility(BaseUnit unit)
        {
            Used = false;
            Owner = unit;
        }

        /// <summary>
        /// A single shared empty sequence is returned by every spent ability instead of building a
        /// new empty result per call.
        /// </summary>
        private static IEnumerable<TileObjectAction> UsedResult = Enumerable.Empty<TileObjectAction>();

        /// <summary>
        /// Set only by Use; nothing in this class clears it.
        /// </summary>
        public bool Used { get; private set; }

        public BaseUnit Owner { get; private set; }

        public void Use()
        {
            Used = true;
        }

        public IEnumerable<TileObjectAction> CastsFrom(ITile tile, Board board)
        {
            // Once the ability is spent, casts are withheld whatever the tile or board.
            if(Used)
            {
                return UsedResult;
            }

            return ValidCastsOn(tile, board);
        }

        public abstract IGameStateEvent EmitEvent(AbilityAction abilityAction);

        public abstract TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> to, Board board);

        public abstract IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board);
        public abstract IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board);

        public abstract IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board);

        public abstract Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board);
    }

    public class InvalidAction : IInvalidAction
    {
        public InvalidAction(ITile target, InvalidActionType reason)
        {
            Reason = reason;
            Target = target;
        }

        public InvalidActionType Reason { get; private set; }

        public ITile Target { get; private set; }

        /// <summary>
        /// Marks the tile being aimed at, not the tile behind it.
        /// </summary>
        public static InvalidAction TileBehindInvalid(ITile tile)
        {
            return new InvalidAction(tile, InvalidActionType.TileBehindInvalid);
        }

        public static InvalidAction Locked(ITile tile)
        {
            return new InvalidAction(tile, InvalidActionType.Locked);
        }
    }
}
