/*
 * Reports why an ability cannot be cast. InvalidCastsFrom pairs each blocked target tile with an
 * InvalidActionType reason.
 */
using System.Collections.Generic;
using BattleLogic.Tiles;

namespace BattleLogic.Abilities {
    /// <summary>
    /// Reasons start at 0 with RangeInMelee.
    /// </summary>
    public enum InvalidActionType {
        RangeInMelee,
        TileBehindInvalid,
        Locked,
    }

    public interface IInvalidAction {
        InvalidActionType Reason { get; }
        ITile Target { get; }
    }

    public interface INonCastable {
        IEnumerable<IInvalidAction> InvalidCastsFrom(ITile tile, Board board);
    }
}
