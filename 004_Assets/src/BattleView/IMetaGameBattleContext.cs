/*
 * Carries what the meta game around the battle supplies to it; every member except the two
 * subscriber enumerations can be set, and Hud takes the concrete UnityContextBattleHud rather than
 * IContextBattleHud.
 */
using System.Collections.Generic;
using BattleLogic;

namespace BattleView
{
    public interface IMetaGameBattleContext
    {
        UnityContextBattleHud Hud { get; set; }
        IBattleEndBehaviour EndBehaviour { get; set; }
        BattleExtension.Formulas.IXpFormula XPFormula { get; set; }
        IBattleCameraInfo CameraInfo { get; set; }
        IMetaGameUnitCollection UnitInfoCollection { get; set; }
        bool IsFirstBattle { get; set; }
        string ShireId { get; set; }
        IEnumerable<IGameStateEventListener> StateEventSubscribers { get; }
        IEnumerable<IGameInteractionEventListener> InteractionEventSubscribers { get; }
    }
}
