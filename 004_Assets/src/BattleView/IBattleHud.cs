/*
 * Ability bar and popup calls are keyed by BaseHeroPlayer, while portrait and popup-showing calls
 * take a unit. IsInfoPopupActive is the only query; every other member is a command.
 */
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Tiles;
using BattleView.UIStateMachine;

namespace BattleView
{
    // The battle HUD as the UI states drive it: placement, portraits, ability bars, info popups, tooltips.
    public interface IBattleHud
    {
        void ShowUnitPlacementHud();
        void HideUnitPlacementHud();
        void SelectUnitPortrait(IUnit unit);
        void DeselectUnitPortrait(IUnit unit);
        void DeselectAllUnitPortraits();
        void DeselectUnitPortraitsOfPlayer(BaseHeroPlayer player);
        void SelecteUnitsSetupPortrait(IUnit unit);
        void ShowAbilityBar(IUnit unit, bool showPassives);
        void HideAbilityBar(BaseHeroPlayer player);
        /// <summary>
        /// Marks the given ability as active on that player's ability bar.
        /// </summary>
        void SetActiveAbilityOfBar(IAbility ability, BaseHeroPlayer player);
        bool IsInfoPopupActive(BaseHeroPlayer player);
        void ShowInfoPopup(IUnit unit);
        void HideInfoPopups();
        void HideInfoPopup(BaseHeroPlayer owner);
        void RefreshInfoPopups();
        void ShowTerrainTooltip(ITile tile);
        void ShowEnvironmentUnitToolTip(IUnit unit);
        void HideTurnIndicator();
    }
}
