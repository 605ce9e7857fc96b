/*
 * Serves as the battle screen's HUD hub: it owns one per-player HUD for each entry of
 * PlayerOwnedBattleHuds and routes unit, ability, portrait, buff and setup calls to the right one
 * by looking up the owner's view index through the battle runner view. Awake builds the
 * index-to-HUD map and subscribes to the child HUDs' events, so it must have run before Init or
 * any routing call. Init then stores the collaborators that lookups, tooltips and particle effects
 * depend on. Child HUD events and button clicks are forwarded outward through the public Action
 * fields. Setup and turn progress are shared with the contextual HUD, which is told of placements,
 * removals, kills and turn changes and is asked for the start state.
 */
using BattleExtension;
using BattleExtension.Enumerations;
using BattleExtension.Formulas;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleView;
using BattleView.Players;
using HeroLinq;
using HeroUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BuffTypes = BattleExtension.BuffTypes;

namespace BattleView
{
    public class BattleHud : MonoBehaviour, IBattleHud
    {
        /// <summary>
        /// Assigned in the inspector; position in this array becomes the player index used as the
        /// key of _playerBattleHudMap, so the order must match the PlayerView indices the runner
        /// hands out.
        /// </summary>
        public PlayerOwnedBattleHud[] PlayerOwnedBattleHuds;
        public StartBattleButton StartBattleButton;
        public GameObject RetreatPopup;
        public UILabel RetreatLabel;
        public UIButton EndTurnActionsLeftButton;
        public UIButton BackMenuButton;
        public UIButton SurrenderButton;
        public GameObject SurrenderContainerButton;
        public UILabel SurrenderLabel;
        public GameObject[] PlayerTurnIndicators;
        public UILabel FriendlyPlayerName;
        public UILabel EnemyPlayerName;
        public BattleTooltip TerrainTooltip;

        public CrushingVictoryWidget CrushingVictoryWidget;
        
        /// <summary>
        /// Outward notifications: each is invoked only when non-null, so leaving one unassigned
        /// silently drops that event.
        /// </summary>
        public Action OnStartBattle;
        public Action OnBackMenu;
        public Action OnSurrender;
        public Action OnEndTurn;
        public Action OnUnitInfoButtonPressed;
        public Action<IAbility> OnAbilitySelected;
        public Action OnTapInfoButton;

        public Action<UnitView> OnUnitPortraitSelected;
        public Action<BaseUnit> OnArmySetupUnitPortraitSelected;


        private IUnityResourceInstantiator _uiFactory;
        private BattleExtension.Configuration.IBattleDefinition _battleDefinition;
        private bool _isFirstBattle;
        private IContextBattleHud _contextualHud;
        private IBattleRunnerView _battleRunnerView;
        /// <summary>
        /// Keys are 0..n-1, taken from positions in PlayerOwnedBattleHuds; indexed lookups with a
        /// player index that has no HUD throw KeyNotFoundException, while UpdateUnitPortrait,
        /// UpdateBuffs and ShowBuff check the index first and skip instead.
        /// </summary>
        private Dictionary<int, PlayerOwnedBattleHud> _playerBattleHudMap;
        /// <summary>
        /// Passed to particle effects in Update3DBuffs; only set by Init.
        /// </summary>
        private TimerController _timer;



        /// <summary>
        /// Wires every child HUD's events to this hub before anything else can raise them, and
        /// fills the map in the same loop so key i always refers to PlayerOwnedBattleHuds[i].
        /// </summary>
        private void Awake()
        {
            _playerBattleHudMap = new Dictionary<int, PlayerOwnedBattleHud>();

            for (var i = 0; i < PlayerOwnedBattleHuds.Length; i++)
            {
                var playerOwnedBattleHud = PlayerOwnedBattleHuds[i];
                playerOwnedBattleHud.OnAbilitySelected += HandleOnAbilitySelected;
                playerOwnedBattleHud.OnUnitInfoButtonPressed += HandleOnUnitInfoButtonPressed;
                playerOwnedBattleHud.OnArmySetupUnitPortraitSelected += HandleOnArmySetupUnitPortraitSelected;
                playerOwnedBattleHud.OnUnitPortraitSelected += HandleOnUnitPortraitSelected;
                _playerBattleHudMap.Add(i, playerOwnedBattleHud);
            }
            // Surrender stays hidden until StartBattle or ChangeTurn shows it.
            SurrenderButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Expects Awake to have filled the map; stores the collaborators first because the child
        /// Init calls and later routing methods read them.
        /// </summary>
        public void Init(IMetaGameUnitCollection metaGameUnitCollection, IXpFormula xpFormula,
            IBattleRunnerView battleRunnerView, IContextBattleHud contextualHud, IUnityResourceInstantiator uiFactory,
            BattleExtension.Configuration.IBattleDefinition battleDefinition, Hero.Audio.SoundsCollection sounds, TimerController timer, bool isFirstBattle)
        {
            _contextualHud = contextualHud;
            _battleRunnerView = battleRunnerView;
            _uiFactory = uiFactory;
            _battleDefinition = battleDefinition;
            _timer = timer;
            _isFirstBattle = isFirstBattle;

            // Player info index 1 is read as the enemy side here.
            EnemyPlayerName.text = _contextualHud.GetPlayerInfo(1).Name;

            if (this.CrushingVictoryWidget != null)
            {
            }
            

            // The counter advances alongside the enumeration of map values, pairing each child HUD
            // with the player definition at the same position in battleDefinition.Players; a
            // definition list shorter than the HUD list makes ElementAt throw.
            var i = 0;
            foreach (var playerOwnedBattleHud in _playerBattleHudMap.Values)
            {
                var playerDefinition = battleDefinition.Players.ElementAt(i);
                // The boolean marks whether that child HUD belongs to a human-controlled player.
                playerOwnedBattleHud.Init(battleRunnerView, metaGameUnitCollection, xpFormula, _uiFactory,
                    playerDefinition.Type == PlayerTypes.Human, i);
                i++;
            }

            
        }

        /// <summary>
        /// Shows the victory conditions result first, then the coroutine deactivates this whole HUD
        /// object after a fixed delay.
        /// </summary>
        public void BattleOver(string result)
        {
            _contextualHud.ShowVictoryConditionsResult();
            StartCoroutine(HidePanel());
        }

        /// <summary>
        /// Deactivating gameObject also stops coroutines on this component, so this is the last
        /// thing it does.
        /// </summary>
        private IEnumerator HidePanel()
        {
			float waitTime = 2.25f;
            yield return new WaitForSeconds(waitTime);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Routes to the owner's HUD through GetPlayerIndex; the same pattern is used by most
        /// single-player methods below.
        /// </summary>
        public void SetActiveAbilityOfBar(IAbility ability , BaseHeroPlayer player)
        {
            _playerBattleHudMap[GetPlayerIndex(player)].SetActiveAbility(ability);
        }

        /// <summary>
        /// The unit's owner decides which player's ability bar opens, not the player whose turn it
        /// is.
        /// </summary>
        public void ShowAbilityBar(BattleView.UIStateMachine.IUnit unit, bool showPassives)
        {
            BaseHeroPlayer player = unit.Base.Owner;
            _playerBattleHudMap[GetPlayerIndex(player)].ShowAbilityBar(unit, showPassives);
        }

        public void HideAbilityBar(BaseHeroPlayer player)
        {
            _playerBattleHudMap[GetPlayerIndex(player)].HideAbilityBar();
        }

        public bool IsInfoPopupActive(BaseHeroPlayer player)
        {
            return _playerBattleHudMap[GetPlayerIndex(player)].AbilityBar.IsUnitInfoPopupActive();
        }

        public void ShowInfoPopup(BattleView.UIStateMachine.IUnit unit)
        {
            _playerBattleHudMap[GetPlayerIndex(unit.Base.Owner)].AbilityBar.ShowUnitInfoPopup(unit);
        }

        /// <summary>
        /// Hides popups on every player's bar, unlike HideInfoPopup, which targets one owner.
        /// </summary>
        public void HideInfoPopups()
        {
            foreach (var playerOwnedBattleHud in _playerBattleHudMap.Values)
            {
                playerOwnedBattleHud.AbilityBar.HideUnitInfoPopup();
            }
        }

        public void HideInfoPopup(BaseHeroPlayer owner)
        {
            _playerBattleHudMap[GetPlayerIndex(owner)].AbilityBar.HideUnitInfoPopup();
        }

        public void HideSetupForPlayer(int playerIndex)
        {
            _playerBattleHudMap[playerIndex].HideSetupForPlayer();
        }

        /// <summary>
        /// For each player view the setup portraits are filled from the runner's units and
        /// placement type, then hidden at once, so the grid is ready but invisible until shown
        /// again; the array lookup and HideSetupForPlayer's map lookup reach the same object
        /// because Awake built the map from that array.
        /// </summary>
        public void InitPortraits(BattleExtensions.Runner.BattleRunner runner, IEnumerable<PlayerView> players)
        {
            foreach (var playerView in players)
            {
                var playerDef = runner.GetPlayerDefinition(playerView.Player);
                var units = runner.GetAllUnitsOfPlayerDef(playerDef);
                var portraitsGrid = PlayerOwnedBattleHuds[playerView.Index];

                portraitsGrid.ShowUnitSetupForPlayer(units, playerDef.Placement);

                HideSetupForPlayer(playerView.Index);
            }
        }

        /// <summary>
        /// Computes how many empty placement slots remain: with NoSetup placement none; otherwise
        /// the smallest of defined units, spawn points and the per-player cap, minus units already
        /// on the field, floored at zero. Example: 6 defined units, 4 spawn points and a cap of 5
        /// give 4; with 3 placed the result is 1, and with 5 placed it clamps to 0.
        /// </summary>
        private int AmountOfEmptyPortraitsToShow(BattleExtension.Configuration.IPlayerDefinition playerDef, int playerIndex,
            BoardView boardView, IEnumerable<PlayerView> players, int MaxUnitsToBringByPlayer)
        {
            if (playerDef.Placement == PlacementTypes.NoSetup)
            {
                return 0;
            }

            var maxPortraitsToShow = playerDef.Units.Count();
            var spawnPointsForPlayer = boardView.AmountOfSpawnPoints(playerIndex);
            // First throws if no player view has this index.
            var player = players.First(arg => arg.Index == playerIndex).Player;
            var amountInBattlefield = player.Units.Count;
            var colspanForPlayer = Math.Min(Math.Min(maxPortraitsToShow, spawnPointsForPlayer), MaxUnitsToBringByPlayer);
            return Math.Max(0, colspanForPlayer - amountInBattlefield);
        }

        public void ArmySetupUnitPortraitSelected(BaseUnit unit)
        {
            if (OnArmySetupUnitPortraitSelected != null)
            {
                OnArmySetupUnitPortraitSelected(unit);
            }
        }

        public void AbilitySelected(IActiveAbility ability)
        {
            if (OnAbilitySelected != null)
            {
                OnAbilitySelected(ability);
            }
        }

        /// <summary>
        /// Defaults to the first player's HUD when no index is given.
        /// </summary>
        public BaseUnit GetSelectedUnitForPlayer(int playerIndex = 0)
        {
            return _playerBattleHudMap[playerIndex].SelectedUnit();
        }

        /// <summary>
        /// Waits s seconds and then turns off that player's indicator through the bounds-checked
        /// private overload.
        /// </summary>
        private IEnumerator HideTurnIndicatorAfterDelay(float s, int playerIndex)
        {
            yield return new WaitForSeconds(s);
            HideTurnIndicator(playerIndex);
        }

        /// <summary>
        /// Turns on only the indicator at playerIndex and turns off all others; an index outside
        /// the array leaves every indicator off.
        /// </summary>
        public void StartChangeTurnAnimations(int playerIndex, bool isHuman)
        {
            for (var i = 0; i < PlayerTurnIndicators.Length; i++)
            {
                PlayerTurnIndicators[i].SetActive(i == playerIndex);
                if (!isHuman && i == playerIndex)
                {
                }
            }
        }

        /// <summary>
        /// The end-turn and surrender buttons appear only on a human turn outside the first battle;
        /// e.g. an AI turn or any turn of the first battle hides both. Portrait "used" marks are
        /// cleared so the new turn starts fresh.
        /// </summary>
        public void ChangeTurn(int playerIndex, bool isHuman)
        {
            var showActionsLeftButton = isHuman && !_isFirstBattle;
            EndTurnActionsLeftButton.gameObject.SetActive(showActionsLeftButton);
            SurrenderButton.gameObject.SetActive(showActionsLeftButton);
            _contextualHud.ChangeTurn(playerIndex, isHuman);
            MarkAllPortraitsAsUnused();
        }

        public void OnStartBattleClicked()
        {
            StartBattle();
        }

        public void OnEndTurnButtonClicked()
        {
            EndTurn();
        }

        public void OnBackButtonClicked()
        {
            BackMenu();
        }

        /// <summary>
        /// First step of a two-step surrender: only fills and opens the popup;
        /// OnConfirmSurrenderClicked raises the event and OnCancelSurrenderClicked just closes the
        /// popup.
        /// </summary>
        public void OnSurrenderButtonClicked()
        {

            // The contextual HUD supplies a localization key, which is resolved here before
            // display.
            RetreatLabel.text = LocalizationManager.GetLocalizedString(_contextualHud.GetRetreatDescription());
            RetreatPopup.gameObject.SetActive(true);
        }

        public void OnConfirmSurrenderClicked()
        {
            Surrender();
        }


        public void OnCancelSurrenderClicked()
        {
            RetreatPopup.gameObject.SetActive(false);
        }

        public void DeselectAllUnitPortraits()
        {
            foreach (var playerOwnedBattleHud in _playerBattleHudMap.Values)
            {
                playerOwnedBattleHud.DeselectAllUnitPortraits();
            }
        }

        public void DeselectUnitPortraitsOfPlayer(BaseHeroPlayer player)
        {
            var playerIndex = GetPlayerIndex(player);
            _playerBattleHudMap[playerIndex].DeselectAllUnitPortraits();
        }

        public void DeselectUnitPortrait(BattleView.UIStateMachine.IUnit unit)
        {
            var playerIndex = GetPlayerIndex(unit.Base.Owner);
            _playerBattleHudMap[playerIndex].DeselectUnitPortrait(unit);
        }

        public void SelectUnitPortrait(BattleView.UIStateMachine.IUnit unit)
        {
            var playerIndex = GetPlayerIndex(unit.Base.Owner);
            _playerBattleHudMap[playerIndex].SelectUnitPortrait(unit);
        }

        /// <summary>
        /// Selects the portrait in the army setup list rather than the battle portrait grid used by
        /// SelectUnitPortrait.
        /// </summary>
        public void SelecteUnitsSetupPortrait(BattleView.UIStateMachine.IUnit unit)
        {
            var playerIndex = GetPlayerIndex(unit.Base.Owner);
            _playerBattleHudMap[playerIndex].SelectArmySetupUnitPortrait(unit);
        }

        public void RefreshInfoPopups()
        {
            foreach (var playerOwnedBattleHud in _playerBattleHudMap.Values)
            {
                playerOwnedBattleHud.RefreshInfoPopup();
            }
        }

        public void ShowUnitPlacementHud()
        {
            foreach (var playerOwnedBattleHud in _playerBattleHudMap.Values)
            {
                playerOwnedBattleHud.ShowUnitPlacementHud();
            }
        }

        public void HideUnitPlacementHud()
        {
            foreach (var playerOwnedBattleHud in _playerBattleHudMap.Values)
            {
                playerOwnedBattleHud.HideUnitPlacementHud();
            }
        }

        /// <summary>
        /// Switches the button set from setup mode to battle mode and informs the contextual HUD
        /// before raising OnStartBattle, so listeners already see the battle-mode HUD.
        /// </summary>
        public void StartBattle()
        {
            StartBattleButton.gameObject.SetActive(false);
            BackMenuButton.gameObject.SetActive(false);
            SurrenderButton.gameObject.SetActive(true);
            _contextualHud.StartBattle();
            if (OnStartBattle != null)
            {
                OnStartBattle();
            }
        }

        public void BackMenu()
        {
            if (OnBackMenu != null)
            {
                OnBackMenu();
            }
        }

        public void Surrender()
        {
            if (OnSurrender != null)
            {
                OnSurrender();
            }
        }

        private void EndTurn()
        {
            if (OnEndTurn != null)
            {
                OnEndTurn();
            }
        }


        /// <summary>
        /// Order matters: the setup list and portrait grid update first, then the contextual HUD
        /// counts the placement, and only afterwards UpdatePreparation reads the start state, which
        /// would otherwise miss the new unit.
        /// </summary>
        public void UnitPlacedOnBattlefield(BattleView.UIStateMachine.IUnit unit)
        {
            // Resolves the index directly from the runner view, which gives the same value
            // GetPlayerIndex would.
            var playerIndex = _battleRunnerView.GetPlayerView(unit.Base.Owner).Index;
            // true marks the unit as placed in that player's setup list.
            _playerBattleHudMap[playerIndex].OnUnitPlaced(unit.Base, true);
            AddUnitPortraitToGrid(unit);
            _contextualHud.UnitPlaced(playerIndex);
            UpdatePreparation();
        }

        /// <summary>
        /// Maps the start state onto the start button: Full calls ShowFull(true), Invalid calls
        /// ShowStart(false), and any other state calls ShowStart(true).
        /// </summary>
        private void UpdatePreparation()
        {
            var startState = _contextualHud.GetStartState();

            var available = startState != BattleStartState.Invalid;
            var complete = startState == BattleStartState.Full;
            
            if (complete)
            {
                StartBattleButton.ShowFull(complete);
            }
            else
            {
                StartBattleButton.ShowStart(available);
            }
        }

        
        /// <summary>
        /// Marks the unit as placed in that player's setup list without touching portraits or the
        /// start state.
        /// </summary>
        public void UpdateSetup(int playerIndex, BaseUnit unit)
        {
            _playerBattleHudMap[playerIndex].OnUnitPlaced(unit, true);
        }

        public void UnitKilled(int playerIndex)
        {
            _contextualHud.UnitKilled(playerIndex);
        }

        /// <summary>
        /// The setup entry is reset to unplaced only while that player's setup panel is visible;
        /// the portrait removal, contextual count and start-state refresh happen either way,
        /// mirroring UnitPlacedOnBattlefield.
        /// </summary>
        public void UnitRemovedFromBattlefield(int playerIndex, UnitView unitView, BaseUnit unit)
        {
            if (_playerBattleHudMap[playerIndex].UnitSetup.IsShown())
            {
                _playerBattleHudMap[playerIndex].OnUnitPlaced(unit, false);
            }
            RemoveUnitPortrait(playerIndex, unitView);
            _contextualHud.UnitRemoved(playerIndex);
            UpdatePreparation();
        }

        public void UpdateUnitPortrait(UnitView unit, int size, float damageMeter)
        {
            int playerIndex = GetPlayerIndex(unit.Owner);
            // Portrait updates for a player without a HUD are skipped instead of throwing.
            if (_playerBattleHudMap.ContainsKey(playerIndex))
            {
                _playerBattleHudMap[playerIndex].UpdateUnitPortrait(unit, size, damageMeter);
			}
		}

        public void RemoveUnitPortrait(int playerIndex, UnitView unit)
        {
            _playerBattleHudMap[playerIndex].RemoveUnitPortrait(unit);
        }

        private void AddUnitPortraitToGrid(BattleView.UIStateMachine.IUnit unit)
        {
            var playerIndex = _battleRunnerView.GetPlayerView(unit.Base.Owner).Index;
            // The instantiator stored by Init is handed on so the child HUD can create the
            // portrait widget.
            _playerBattleHudMap[playerIndex].AddUnitPortraitToGrid(unit, _uiFactory);
        }

        public RegimentCoreGamePortraitWidget GetUnitPortrait(BattleView.UIStateMachine.IUnit unit)
        {
            var playerIndex = GetPlayerIndex(unit.Base.Owner);
            return _playerBattleHudMap[playerIndex].GetPortrait(unit.View);
        }

        /// <summary>
        /// Called from ChangeTurn so units acted with in the previous turn no longer look used.
        /// </summary>
        private void MarkAllPortraitsAsUnused()
        {
            foreach (var playerOwnedBattleHud in _playerBattleHudMap.Values)
            {
                playerOwnedBattleHud.MarkAllPortraitsAsUnused();
            }
        }

        public void MarkUnitAsUsed(UnitView unit)
        {
            var playerIndex = GetPlayerIndex(unit.Owner);
            _playerBattleHudMap[playerIndex].MarkUnitAsUsed(unit);
        }

        /// <summary>
        /// Every per-player routing method depends on this; it reads Index from the runner's view
        /// of the player.
        /// </summary>
        public int GetPlayerIndex(BaseHeroPlayer player)
        {
            var playerView = _battleRunnerView.GetPlayerView(player);
            return playerView.Index;
        }

        public void UpdateBuffs(UnitView unit, IEnumerable<BuffTypes> currentBuffs)
        {
            if (unit != null)
            {
                var index = GetPlayerIndex(unit.Owner);
                // Since keys are 0..Count-1, this range check is the same as checking that the key
                // exists.
                if (index >= 0 && index < _playerBattleHudMap.Count)
                {
                    _playerBattleHudMap[index].UpdateBuffs(unit, currentBuffs);
                }
            }
        }

        /// <summary>
        /// Re-evaluates the counter-shock glow of every unit of every player each time it is
        /// called, so the effect follows the current turn rather than needing a separate clear
        /// step.
        /// </summary>
        public void Update3DBuffs()
        {
            // check for every player
            for (var playerIndex = 0; playerIndex < PlayerOwnedBattleHuds.Length; playerIndex++)
            {
                // Players are fetched by the same positional index used for the HUD array.
                var player = ((IViewDataSourceDelegate)_battleRunnerView).GetPlayer(playerIndex);
                // set values of portraits of units
                foreach (var unit in player.Units.Where(t => t is BaseUnit).Cast<BaseUnit>())
                {
                    var hasCounterShock = false;
                    {
                        // Only the first CounterShockAbility among the passives counts; units
                        // without one never glow.
                        var abilityOfUnit = unit.PassiveAbilities.FirstOrDefault(ability => ability is CounterShockAbility) as CounterShockAbility;
                        // The glow requires an unused ability and a unit whose owner is not the
                        // current player; e.g. an unused counter shock on a unit of the player
                        // whose turn it is stays hidden until the turn passes.
                        hasCounterShock = (abilityOfUnit != null && !abilityOfUnit.Used && _battleRunnerView.CurrentPlayer != player);
                    }
                    var unitView = _battleRunnerView.GetUnitView(unit);
                    var controller = unitView.GetController<ParticleFXUnitController>();
                    
                    // Units whose view has no particle controller are skipped entirely.
                    if (controller != null)
                    {
                        if (hasCounterShock)
                        {
                            controller.ShowParticleEffect(ParticleEffectType.CounterShockGlow, _timer);
                        }
                        else if (controller != null)
                        {
                            controller.HideParticleEffect(ParticleEffectType.CounterShockGlow);
                        }
                    }
                }
            }
        }

        public void ShowBuff(UnitView unit, BuffTypes buff, bool doShow)
        {
            var index = GetPlayerIndex(unit.Owner);
            if (index >= 0 && index < _playerBattleHudMap.Count)
            {
                _playerBattleHudMap[index].ShowBuff(unit, buff, doShow);
            }
        }

        /// <summary>
        /// Only barrels, mortars and the two tree variants produce text; any other environment
        /// unit, or a unit with no environment definition, leaves the title empty and no tooltip is
        /// shown.
        /// </summary>
        public void ShowEnvironmentUnitToolTip(BattleView.UIStateMachine.IUnit unit)
        {
            string title = string.Empty;
            string text = string.Empty;
            string iconName = string.Empty;

            var def = unit.EnvDefinition;
            if (def != null)
            {
                if (def.ViewDefinition.Type == EnvironmentUnitTypes.Barrel)
                {
                    title = LocalizationManager.GetLocalizedString("Env_Tooltip_Barrel_Title");
                    text = LocalizationManager.GetLocalizedString("Env_Tooltip_Barrel_Description");
                    iconName = string.Empty;
                }

                else if (def.ViewDefinition.Type == EnvironmentUnitTypes.Mortar)
                {
                    title = LocalizationManager.GetLocalizedString("Env_Tooltip_Mortar_Title");
                    text = LocalizationManager.GetLocalizedString("Env_Tooltip_Mortar_Description");
                    iconName = string.Empty;
                }

                else if (def.ViewDefinition.Type == EnvironmentUnitTypes.Tree &&
                         def.ViewDefinition.ArtId == LoadingConstants.HEALING_TREE)
                {
                    // Reads the first TreeHealAbility's bonus and the first RemoveAfterTurns'
                    // countdown; a missing ability gives the type's default through
                    // FirstOrDefault.
                    var healBonus = unit.Base.PassiveAbilities.Where(ab => ab is TreeHealAbility).Select(ab => (ab as TreeHealAbility).HealBonus).FirstOrDefault();
                    var turnsLeft = unit.Base.PassiveAbilities.Where(ab => ab is RemoveAfterTurns).Select(ab => (ab as RemoveAfterTurns).TurnsLeft).FirstOrDefault();

                    title = LocalizationManager.GetLocalizedString("Env_Tooltip_Tree_Title");
                    // The fraction is scaled to a percentage string; e.g. a heal bonus of 0.25 is
                    // shown as "25%".
                    text = LocalizationManager.GetLocalizedStringWithFormat("Env_Tooltip_Tree_Description", healBonus * 100 + "%", turnsLeft);
                    iconName = string.Empty;
                }
                else if (def.ViewDefinition.Type == EnvironmentUnitTypes.Tree &&
                         def.ViewDefinition.ArtId == LoadingConstants.CORRUPTING_TREE)
                {
                    // Same lookups as the healing tree, but the corrupting tree shows a damage
                    // bonus.
                    var damageBonus = unit.Base.PassiveAbilities.Where(ab => ab is TreeCorruptAbility).Select(ab => (ab as TreeCorruptAbility).DamageBonus).FirstOrDefault();
                    var turnsLeft = unit.Base.PassiveAbilities.Where(ab => ab is RemoveAfterTurns).Select(ab => (ab as RemoveAfterTurns).TurnsLeft).FirstOrDefault();

                    title = LocalizationManager.GetLocalizedString("Env_Tooltip_Corrupt_Tree_Title");
                    text = LocalizationManager.GetLocalizedStringWithFormat("Env_Tooltip_Corrupt_Tree_Description", damageBonus * 100 + "%", turnsLeft);
                    iconName = string.Empty;
                }

                if (!string.IsNullOrEmpty(title))
                {
                    TerrainTooltip.Show(title, text, iconName);
                }

            }
        }

        /// <summary>
        /// The first matching case wins: an item on the tile takes precedence over swamp, forest,
        /// village or tower, so a forest tile holding an item shows the item text.
        /// </summary>
        public void ShowTerrainTooltip(ITile tile)
        {
            string title, text, iconName;
            if (tile.Item != null)
            {
                title = LocalizationManager.GetLocalizedString("Terrain_Tooltip_Item_Title");
                text = LocalizationManager.GetLocalizedString("Terrain_Tooltip_Item_Description");
                iconName = string.Empty;
            }
            else if (tile.TileType == TileType.Swamp)
            {
                title = LocalizationManager.GetLocalizedString(NamingConventions.Localization.TerrainTypeTitle((int)TerrainType.Swamp));
                text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.TerrainTypeDescription((int)TerrainType.Swamp));
                iconName = "Debuff_Swamp";
            }
            else if (tile.TileType == TileType.Forest)
            {
                // Truncating cast: a reduction of 0.333 becomes 33 in the formatted text.
                int reduction = (int)(100 * _battleDefinition.BattleConfig.ForestDamageReduction);
                title = LocalizationManager.GetLocalizedString(NamingConventions.Localization.TerrainTypeTitle((int)TerrainType.Forest));
                text = LocalizationManager.GetLocalizedStringWithFormat(NamingConventions.Localization.TerrainTypeDescription((int)TerrainType.Forest), reduction);
                iconName = "Buff_Forest";
            }
            else if (tile is VillageTile)
            {
                // Same scaling as forest; a village heal bonus of 0.2 is shown as 20.
                int healPercent = (int)(100 * _battleDefinition.BattleConfig.VillageHealBonus);
                title = LocalizationManager.GetLocalizedString(NamingConventions.Localization.TerrainTypeTitle((int)TerrainType.Village));
                text = LocalizationManager.GetLocalizedStringWithFormat(NamingConventions.Localization.TerrainTypeDescription((int)TerrainType.Village), healPercent);
                iconName = "Buff_Village";
            }
            else if (tile is TowerTile)
            {
                title = LocalizationManager.GetLocalizedString(NamingConventions.Localization.TerrainTypeTitle((int)TerrainType.Tower));
                text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.TerrainTypeDescription((int)TerrainType.Tower));
                iconName = "Buff_Range";
            }
            else
            {
                // there isn't any important terrain to show description
                return;
            }

            TerrainTooltip.Show(title, text, iconName);
        }

        /// <summary>
        /// Clicks on a used single-use ability only show the disabled tooltip. Otherwise the
        /// ability goes to OnAbilitySelected only when it is active and belongs to the player whose
        /// turn it is; passives, abilities of the other player's bar, or a missing listener fall
        /// back to the bar's own ClickAbility handling.
        /// </summary>
        private void HandleOnAbilitySelected(IAbility ability, int index)
        {
            // index is the child HUD's position, which is also used as the runner's player index.
            var player = ((IViewDataSourceDelegate)_battleRunnerView).GetPlayer(index);
            var turnPlayer = _battleRunnerView.CurrentPlayer;
            var uiNavigationNeeded = player != turnPlayer || ability is IPassiveAbility;

            var isSingleUse = false;
            if (ability is SingleUseAbility)
            {
                isSingleUse = (ability as SingleUseAbility).Used;
                if (isSingleUse == true)
                {
                    var playerIndex = GetPlayerIndex(player);
                    _playerBattleHudMap[playerIndex].AbilityBar.ShowDisabledTooltip(ability);
                    return;
                }
            }

            if (!uiNavigationNeeded && OnAbilitySelected != null)
            {
                OnAbilitySelected.Invoke(ability);
            }
            else
            {
                var playerIndex = GetPlayerIndex(player);
                _playerBattleHudMap[playerIndex].AbilityBar.ClickAbility(ability);
            }
        }

        private void HandleOnUnitPortraitSelected(UnitView unit)
        {
            if (OnUnitPortraitSelected != null)
            {
                OnUnitPortraitSelected(unit);
            }
        }

        private void HandleOnArmySetupUnitPortraitSelected(BaseUnit unit)
        {
            if (OnArmySetupUnitPortraitSelected != null)
            {
                OnArmySetupUnitPortraitSelected(unit);
            }
        }


        public void ShowVictoryConditionsResult()
        {
            _contextualHud.ShowVictoryConditionsResult();
        }

        
        private void HideTurnIndicator(int playerIndex)
        {
            if (playerIndex >= 0 && playerIndex < PlayerTurnIndicators.Length)
            {
                PlayerTurnIndicators[playerIndex].SetActive(false);
            }
        }

        /// <summary>
        /// Looks up the current player's index and hides that indicator; any exception during the
        /// lookup is caught and logged, so a failed hide never stops the caller.
        /// </summary>
        public void HideTurnIndicator()
        {
            var currentPlayer = _battleRunnerView.CurrentPlayer;
            try
            {
                var playerIndex = GetPlayerIndex(currentPlayer);
                HideTurnIndicator(playerIndex);
            }
            catch (Exception)
            {
                DebugLog.Info("Failed to hide turn indicator");
            }
        }

        private void HandleOnUnitInfoButtonPressed()
        {
            if (OnUnitInfoButtonPressed != null)
            {
                OnUnitInfoButtonPressed();
            }
        }
    }
}
