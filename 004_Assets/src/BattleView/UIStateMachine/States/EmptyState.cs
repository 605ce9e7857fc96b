/*
 * Entry and exit do nothing, and every handler returns false whatever it is given; the settable
 * Parent is the only state it keeps.
 */
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Tiles;

namespace BattleView.UIStateMachine.States
{
    // The state machine's state before Start: it handles nothing.
    public class EmptyState : IBattleUIState
    {
        public IBattleUIState Parent { get; set; }

        /// <summary>
        /// isReentry is ignored, so entering again behaves the same as a first entry.
        /// </summary>
        public void OnEntry(bool isReentry) { }

        public void OnExit() { }

        /// <summary>
        /// No argument is read, so a null unit or tile also gives false.
        /// </summary>
        public bool TappedOwnUnit(IUnit unit) { return false; }

        public bool TappedEnemyUnit(IUnit unit) { return false; }

        public bool TappedEnvironmentUnit(IUnit unit) { return false; }

        public bool TappedEmptyTile(ITile tile) { return false; }

        public bool TappedOutsideBattlefield() { return false; }

        public bool TappedAbility(IAbility ability) { return false; }

        public bool TappedPortrait(IUnit unit) { return false; }

        public bool TurnChanged(BaseHeroPlayer player) { return false; }

        public bool HandleSelectedPlacementPortrait(IUnit unit) { return false; }
    }
}
