/*
 * Carries out on screen what the battle UI asks for: it shows and hides the placement hud, damage
 * predictions, outlines, overlays, portraits, ability bars and popups, and it issues attack and
 * move orders. Most visuals come as Show and Hide pairs.
 */
using System.Collections.Generic;
using BattleLogic;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.Abilities;

namespace BattleView.UIStateMachine
{
    public interface IUIExecutor
    {
        bool AutoSelectNextUnit { get; set; }
        void ShowUnitPlacementHud();
        void HideUnitPlacementHud();
        void ShowUnitPlacementTiles();
        void HideUnitPlacementTiles();
        void MarkUnitPlaced(SimpleRanged unit);
        void UnmarkUnitPlaced(SimpleRanged unit);
        void SelectPlacementUnitPortrait(SimpleRanged unit);
        void ShowDamagePredictions(BaseUnit unit, ITile casterTile, IActiveAbility ability);
        void HideDamagePredictions();
        void ShowDecimates(SimpleRanged attacker);
        void HideDecimates();
        void ShowAreaOfAbility(ITile castingPoint, IAbility ability);
        void HideAreaOfAbility();
        /// <summary>
        /// HideOutline takes only a type and no tiles, and HideAllOutlines takes nothing, so
        /// outlines are removed by type rather than tile by tile.
        /// </summary>
        void ShowOutline(IEnumerable<ITile> tiles, OutlineType outlineType);
        void HideOutline(OutlineType outlineType);
        void HideAllOutlines();
        /// <summary>
        /// Overlays can be hidden for given tiles, for every tile of one overlay kind, or all at
        /// once.
        /// </summary>
        void ShowOverlays(IEnumerable<ITile> tiles, TileViewOverlay overlayType);
        void HideOverlays(IEnumerable<ITile> tiles, TileViewOverlay overlayType);
        void HideAllOverlaysOfType(TileViewOverlay overlayType);
        void HideAllOverlays();
        void SelectUnitPortrait(IUnit unit);
        void DeselectUnitPortrait(IUnit unit);
        void DeselectAllUnitPortraits();
        void DeselectUnitPortraitsOfPlayer(BaseHeroPlayer player);
        void SelectUnitsSetupPortrait(IUnit unit);
        void ShowUnitBattlefieldSelection(IUnit unit);
        void HideUnitBattlefieldSelection(IUnit unit);
        void DeselectBattlefieldUnit();
        /// <summary>
        /// showPassives is false unless given; a default on an interface applies to calls made
        /// through the interface type, whatever the implementation declares.
        /// </summary>
        void ShowAbilityBar(IUnit selectedUnit, bool showPassives = false);
        void HideAbilityBar (BaseHeroPlayer player);
        void HideInfoPopups();
        void HideInfoPopup(BaseHeroPlayer owner);
        void HideAllAbilityBars();
        void SetActiveAbilityOfBar(IAbility ability, BaseHeroPlayer player);
        void AttackTarget(IUnit attacker, ITile currentTile);
        void Move(IUnit selectedUnit, ITile pendingMovementTile);
        /// <summary>
        /// Takes both the movement tile and the attack tile in one call.
        /// </summary>
        void MoveAttack(IUnit selectedUnit, ITile pendingMovementTile, ITile attackTile);
        void RefreshInfoPopups();
        void ShowTerrainTooltip(ITile tile);
        void ShowEnvironmentUnitToolTip(IUnit unit);
        IUnit GetUnit(BaseUnit unit);
        BaseHeroPlayer GetCurrentPlayer();
        void HideTurnIndicator();
        bool IsInfoPopupActive(BaseHeroPlayer player);
        void ShowInfoPopup(IUnit unit);
    }
}
