/*
 * Runs one battle on the Unity side, from loading through setup to the turn loop. The Load
 * coroutine builds the runner, board, view factories, HUD wiring, UI state machine and event
 * visualizer, then preloads character models and auto-places units; IsLoaded flips once the
 * unitsToLoad counter drains. During setup, tile taps go through SelectObject and TrySpawn to
 * place, move or remove units, and StartBattle records the final placements and moves the stage to
 * Active. Human input (MoveUnit, AttackTarget, EndPlayerTurn), the frame-sliced AITurn coroutine
 * and replay steps are all dispatched through NextStep, and they share the runner, the recorder,
 * the player-view map and the load counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using BattleExtension;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleExtension.Factories;
using BattleExtension.Replays;
using BattleExtensions.Runner;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Actions;
using BattleLogic.Players;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleView;
using BattleView.HUD;
using BattleView.Players;
using BattleView.UIStateMachine;
using Hero.Audio;
using HeroLinq;
using HeroUI;
using UnityEngine;

/// <summary>
/// Implements the view-data-source delegate and runner-view interfaces, so the HUD, state machine,
/// visualizer and factories can call back into it for units, players, tiles and views.
/// </summary>
public class BattleRunnerView : MonoBehaviour, BattleView.IViewDataSourceDelegate, IBattleRunnerView
{
    /// <summary>
    /// These are public fields, so Unity serializes them on the component. Load reads them but
    /// never assigns them.
    /// </summary>
    public BattleView.BattleDefinition BattleDefinition;
    public TimerController TimerController;
    public BattleRunnerPrototypes Prototypes;
    public UserInput InputController;
    
    private BattleUIStateMachine _battleUIStateMachine;
    private IUnitViewFactory _unitViewFactory;
    private ITileItemViewFactory _tileItemViewFactory;
    private IUnityResourceInstantiator _uiFactory;
    private BattleEventVisualizer _visualizer;
    private ReplayRecorder _recorder;
    private ReplayReproducer _reproducer;

    private BattleHud _battleHud;
    private IContextBattleHud _contextualHud;
    private IBattleObjectSelection _selector;

    private BoardView _boardView;
    private UnitViewsController _unitViews;
    private Dictionary<TileItem, TileItemView> _tileItemViews;

    private UIExecutor _executor;

    private IEnumerable<IGameStateEventListener> _subscribersState;
    private IEnumerable<IGameInteractionEventListener> _subscribersInteraction;
    /// <summary>
    /// Owns the battle logic. It is created in Load, and every game-state query and player action
    /// in this class goes through it.
    /// </summary>
    private BattleRunner _runner;
    /// <summary>
    /// Set to Setup in Load, Active in StartBattle and Finished in NextStep once the runner reports
    /// the battle is over. It decides whether SelectObject tries spawns, whether RemoveUnit counts
    /// a loss, and whether pausing the app triggers surrender.
    /// </summary>
    private BattleStage _battleStage;
    /// <summary>
    /// The player whose turn the view is showing. It is updated at the end of Load, in StartBattle
    /// and from the visualizer's OnTurnChanged, so it can lag behind _runner.CurrentPlayer().
    /// EndPlayerTurn relies on the two agreeing.
    /// </summary>
    private BaseHeroPlayer _currentPlayer;
    private IBattleEndBehaviour _endBehaviour;
    private BattleResultsInfo _resultsInfo;
    /// <summary>
    /// Maps each runner player to a PlayerView whose Index follows GetPlayers order. The
    /// environment player is not in this map; its view is kept separately with the next free index.
    /// </summary>
    private Dictionary<BaseHeroPlayer, PlayerView> _players;
    private PlayerView EnvironmentPlayerView;

    /// <summary>
    /// Copied from the meta-game context at the end of Load. StartBattle reports battle start to
    /// tracking only when it is non-null.
    /// </summary>
    private string shireId;

    /// <summary>
    /// True while a unit view is being built. TrySpawn refuses new spawns until the build callback
    /// clears it, so only one setup spawn is in flight at a time.
    /// </summary>
    private bool isSpawningUnity = false;
    /// <summary>
    /// Set while the AITurn coroutine runs. It blocks EndPlayerTurn and stops NextStep from
    /// starting a second AITurn.
    /// </summary>
    private bool _isAIThinking;
    private SoundsCollection _sounds;

    /// <summary>
    /// Counts pending unit-view loads. Load adds one guard before preloading, PlaceUnits adds one
    /// per auto-placed unit and then removes the guard, and the load callbacks in CreateUnitView
    /// and CreateEnvUnitView each take one off. Reaching zero calls OnUnitsLoaded. Example: the
    /// guard plus two auto-placed units gives 3; removing the guard leaves 2, and the second
    /// finished build brings it to 0.
    /// </summary>
    private int unitsToLoad;
    /// <summary>
    /// Starts at 1 and is replaced in Load by the runner's pre-battle value. It is then passed to
    /// the visualizer and to every unit view build.
    /// </summary>
    private float preBattleHighestDamage = 1;

    public BattleRunnerView() {
        
    }

    public BattleUIStateMachine BattleUIStateMachine
    {
        get { return _battleUIStateMachine; }
    }

    public BattleRunner BattleRunner
    {
        get { return _runner; }
    }

    public BoardView BoardView
    {
        get { return _boardView; }
    }

    public BaseHeroPlayer CurrentPlayer
    {
        get { return _currentPlayer; }
    }

    public bool IsLoaded
    {
        get; private set;
    }

    /// <summary>
    /// Must be run with StartCoroutine because it waits on PreloadUnitViews. The order of steps
    /// matters: prototypes are re-skinned before the factories and board use them, the runner is
    /// initialised before the board and unit views read it, players exist before portraits are
    /// built, and the visualizer exists before the highest damage is pushed to it. _currentPlayer
    /// and shireId are only set after preloading and auto-placement finish.
    /// </summary>
    public System.Collections.IEnumerator Load(BattleHud battleHud, IMetaGameBattleContext metaGameContext, ILineRenderer lineRenderer,IBattleEndBehaviour endBehaviour, string mapName, string terrainType, BattleInfoText.BITSystem bitSystem) {

        IContextBattleHud contextualHud = metaGameContext.Hud; 
            
        // Sends Console.WriteLine output, such as the tap traces in SelectObject, to a
        // DebugLogWriter.
        Console.SetOut (new DebugLogWriter ());
        Console.WriteLine ("Setting up output!");

        _battleStage = BattleStage.Setup;
        _battleHud = battleHud;
        _endBehaviour = endBehaviour;
        _contextualHud = contextualHud;
        _subscribersState = metaGameContext.StateEventSubscribers;
        _subscribersInteraction = metaGameContext.InteractionEventSubscribers;
        _uiFactory = new NotPoolingUiInstantiator (ResourcesManager.Instance);

        // The sounds argument is the lazily fetched SoundsCollection component defined further
        // down.
        _battleHud.Init(metaGameContext.UnitInfoCollection, metaGameContext.XPFormula, this, _contextualHud, _uiFactory, BattleDefinition,
           sounds, TimerController, metaGameContext.IsFirstBattle);

        _runner = new BattleRunner ();

		_resultsInfo = new BattleResultsInfo ();

        _recorder = new ReplayRecorder ();

        // The recorder is started and initialised with the definition and map name before any
        // placement or action can be recorded.
        _recorder.Start("Reproduce.battle");
        _recorder.Initialize (BattleDefinition, mapName);


		// Must run before UnitViewFactory and BoardView receive Prototypes, so that the overlays
		// already carry the terrain's materials.
		PreProcessPrototypes (terrainType);

		_unitViewFactory = new UnitViewFactory (Prototypes);
		_tileItemViewFactory = new TileItemViewFactory();
		
        _runner.Init (BattleDefinition, new BattleFactory());

		_unitViews = new UnitViewsController(_runner.CachedVisualInfos, _runner.UncachedVisualInfos);
        _tileItemViews = new Dictionary<TileItem, TileItemView>();

        _boardView = new BoardView ( 
            Prototypes, 
            _runner.GetBoard(),
            BattleDefinition.Board,
            BattleDefinition.Players);

        _selector = new Battle3DUI(this, _boardView,  _runner, _battleHud, lineRenderer);
		
		_executor = new UIExecutor (_unitViews, _runner,  _selector, _battleHud, this, GameFlowManager._TutorialController);
		// In the first battle the executor moves the selection to the next unit automatically.
		_executor.AutoSelectNextUnit = metaGameContext.IsFirstBattle;
		_battleUIStateMachine = new BattleUIStateMachine(_executor, this, _runner.GetBoard(), BattleDefinition);
        _visualizer = new BattleEventVisualizer (_runner, 
                                                  this, 
                                                  _boardView, 
                                                  _battleHud, 
                                                  TimerController, 
                                                  endBehaviour, 
                                                  _resultsInfo, 
                                                  metaGameContext.XPFormula,
                                                  metaGameContext.CameraInfo,
                                                  _battleUIStateMachine,
                                                  GameFlowManager._TutorialController,
                                                  sounds,
                                                  metaGameContext.UnitInfoCollection);

        // Keeps _currentPlayer in step with the turn the visualizer is currently showing.
        _visualizer.OnTurnChanged += OnVisualizerChangedTurn;
        InitPlayers ();

        SetupListeners ();
        
		contextualHud.Setup(_resultsInfo, _battleHud.CrushingVictoryWidget);
		SetupPreparation ();

      	InitPreBattleHighestDamage();

        _battleHud.InitPortraits(_runner, _players.Values);

		PlaceItems ();

        SetupSubscribers ();

        // Guard increment. It keeps unitsToLoad above zero while PlaceUnits queues builds, and
        // PlaceUnits removes it at the end.
        unitsToLoad++;
        _runner.InitEnvironment(BattleDefinition);
        // Waits until every requested model has arrived. PreloadUnitViews then calls PlaceUnits
        // before it returns.
        yield return StartCoroutine(PreloadUnitViews());
        _currentPlayer = _runner.CurrentPlayer ();
        shireId = metaGameContext.ShireId;

        // Identity validation runs only when the flow manager instance exists and the login
        // feature is unlocked.
        if(GameFlowManager._Instance != null && GameFlowManager._ViewPresenter.IsFeatureUnlocked(FeatureType.UserLogin)) {
            GameFlowManager._Instance.HeroIdentity.AutoValidateIdentities(NamingConventions.MetaGameConstants.AUTOLOGINSOURCE_FIRSTBATTLE);
        }
	}

    public void StopInputs() {
        InputController.StopInputs();
    }

    /// <summary>
    /// Requests a battle model for each unit of every non-Manual player. It also requests one
    /// healing tree and one corruption tree model if any unit anywhere has those abilities. Each
    /// model is destroyed as soon as it arrives, and the coroutine waits until every callback has
    /// come back. Sound is muted for the whole wait and restored after PlaceUnits.
    /// </summary>
    private System.Collections.IEnumerator PreloadUnitViews() {
        
        bool loading = false;
        int loadingCount = 0;

        Regiment3dFactory factory = new Regiment3dFactory();

        float startingVolume = Audio.SoundSettings.GetVolume(Audio.SoundType.Sound);
        // Muted here and restored to the saved volume after PlaceUnits.
        Audio.SoundSettings.SetVolume(Audio.SoundType.Sound, 0);

        bool loadToH = false;
        bool loadToC = false;

        bool preloadAll = false;

        foreach (IPlayerDefinition playerDefinition in BattleDefinition.Players)
        {
            foreach (IUnitDefinition unitDefinition in playerDefinition.Units)
            {
                // These flags make sure each tree model is counted and requested only once,
                // however many units carry the ability.
                if (!loadToH)
                {
                    if (unitDefinition.BattleDefinition.Abilities.Contains(BattleExtension.Enumerations.AbilityTypes.TreeOfHealing))
                    {
                        loadingCount++;
                        loadToH = true;
                    }
                }

                if (!loadToC)
                {
                    if (unitDefinition.BattleDefinition.Abilities.Contains(BattleExtension.Enumerations.AbilityTypes.TreeOfCorruption))
                    {
                        loadingCount++;
                        loadToC = true;
                    }
                }
                
                // preloadAll is a local that stays false, so only players whose placement is not
                // Manual get their models preloaded. Example: one auto-placed player with three
                // units, one of which has TreeOfHealing, gives loadingCount 4.
                if (playerDefinition.Placement != PlacementTypes.Manual || preloadAll)
                {
                    // loading becomes true only when a unit model is requested. If a callback runs
                    // synchronously and the count briefly reaches zero, the next request sets
                    // loading back to true.
                    loading = true;
                    loadingCount++;

                    Action<CharacterModelConfiguration> lambda = (modelConfig) =>
                    {
                        Destroy(modelConfig.Model);
                        loadingCount--;
                        if (loadingCount == 0)
                        {
                            loading = false;
                        }
                    };

                    factory.GetBattleModel(unitDefinition.ViewDefinition, lambda);
                }
            }
        }

        if (loadToH)
        {
            EnvironmentViewDefinition viewDef = new EnvironmentViewDefinition(BattleExtension.Enumerations.EnvironmentUnitTypes.Tree, LoadingConstants.HEALING_TREE);

            factory.GetEnvironmentModel(viewDef, (modelConfig) =>
            {
                Destroy(modelConfig.Model);
                loadingCount--;
                if (loadingCount == 0) 
                {
                    loading = false;
                }
            });
        }

        if (loadToC)
        {
            EnvironmentViewDefinition viewDef = new EnvironmentViewDefinition(BattleExtension.Enumerations.EnvironmentUnitTypes.Tree, LoadingConstants.CORRUPTING_TREE);

            factory.GetEnvironmentModel(viewDef, (modelConfig) =>
                {
                    Destroy(modelConfig.Model);
                    loadingCount--;
                    if (loadingCount == 0) 
                    {
                        loading = false;
                    }
                });
        }

        // Checks again each frame until the last callback brings loadingCount to zero.
        while (loading)
        {
            yield return null;
        }

        PlaceUnits();
        Audio.SoundSettings.SetVolume(Audio.SoundType.Sound, startingVolume);
    }

	/// <summary>
	/// Runs its body only once, guarded by IsLoaded. It starts the UI state machine, preselects
	/// each Manual player's currently selected portrait unit for placement, and then auto-starts if
	/// no player needs setup. HUD index i is assumed to match player definition i.
	/// </summary>
	private void OnUnitsLoaded(){
       
        if (!IsLoaded) {
            _battleUIStateMachine.Start();

            for (int i = 0; i < _battleHud.PlayerOwnedBattleHuds.Length; i++) {

                if (BattleDefinition.Players.ElementAt(i).Placement == PlacementTypes.Manual) {
                    PlayerOwnedBattleHud portrait = _battleHud.PlayerOwnedBattleHuds[i];
                    IUnit unit = this.GetUnit(portrait.UnitSetup.SelectedUnit());
                    _battleUIStateMachine.HandleSelectedPlacementPortrait(unit);
                }
            }
            CheckAutoStart(BattleDefinition.Players);

            IsLoaded = true;
        }
	}

	private void SetupListeners(){
		_battleHud.OnStartBattle += StartBattle;
		_battleHud.OnBackMenu += BackMenu;
		_battleHud.OnSurrender += Surrender;
		_battleHud.OnEndTurn += EndPlayerTurn;
	    _battleHud.OnAbilitySelected += SelectedAbility;
        _battleHud.OnUnitInfoButtonPressed += HandleUnitInfoButtonPressed;
		_battleHud.OnArmySetupUnitPortraitSelected += SelectedPortraitInArmySetup;
		_battleHud.OnUnitPortraitSelected += HandleOnUnitPortraitClicked;
	}
	
	/// <summary>
	/// The visualizer is subscribed before the meta-game state listeners.
	/// </summary>
	private void SetupSubscribers(){
        
        _runner.Subscribe (_visualizer);
        foreach(IGameStateEventListener subscriber in _subscribersState)
        {
            _runner.Subscribe (subscriber);
        }
    }
	
	/// <summary>
	/// Maps the terrain code to an index into each overlay's MaterialsPerTerrainType. An empty or
	/// unknown code leaves the overlays unchanged. Example: "C02" gives index 1, and every overlay
	/// that has both a Renderer and an OverlayInformation gets MaterialsPerTerrainType[1]. Overlays
	/// missing either component are skipped.
	/// </summary>
	private void PreProcessPrototypes(string terrainType){
        
        var terrains = new Dictionary<string, int>();
        terrains.Add("C01", 0);
        terrains.Add("C02", 1);
        terrains.Add("C04", 2);

        if (terrainType != string.Empty && terrains.ContainsKey(terrainType)) {

            int terrainIndex = terrains[terrainType];

            foreach (GameObject overlay in Prototypes.DefaultOverlays().Values) {
                var renderer = overlay.GetComponent<Renderer>();
                var info     = overlay.GetComponent<OverlayInformation>();

                if (renderer != null && info != null) {
                    renderer.material = info.MaterialsPerTerrainType[terrainIndex];
                }
            }
        }
	}

    private void HideDecimates(){
        _unitViews.HideDecimates();
    }

    private void BackMenu(){
        _endBehaviour.Back();
    }

    /// <summary>
    /// Starts the battle immediately only when every player's placement is NoSetup. A single player
    /// with Manual or Auto placement keeps the setup screen open.
    /// </summary>
    private void CheckAutoStart(IEnumerable<IPlayerDefinition> playerDefinitions)
    {
        bool playersPlacementIsAuto = playerDefinitions.All(p => p.Placement == PlacementTypes.NoSetup);
        if (playersPlacementIsAuto)
        {
            _battleHud.StartBattle();
        }
    }
    
    /// <summary>
    /// The surrender button is hidden only when the runner accepts the surrender.
    /// </summary>
    private void Surrender()
    {
        if (_runner.SurrenderPlayer(_currentPlayer))
        {
            _battleHud.SurrenderButton.gameObject.SetActive(false);
        }
    }
	
	/// <summary>
	/// Called from the HUD's OnStartBattle event. It refreshes buffs, records the final placements,
	/// hides spawn markers and decimate icons, and then hands the visualizer a synthetic
	/// TurnChangedEvent so the first turn is shown. If the first player is not Human, NextStep is
	/// scheduled one second later to start the AI or replay.
	/// </summary>
	private void StartBattle(){

        if (shireId != null) {
            Hero.Tracking.OnrampFunnel.TrackStartBattle(shireId);
        }

        _battleStage = BattleStage.Active;

        _currentPlayer = _runner.CurrentPlayer();

        UpdateBuffs();
        SavePlacements();
        HideSpawns();
        HideDecimates();

        _visualizer.Visit (new TurnChangedEvent (_currentPlayer, new SequenceEvent ()));

        if (!(_currentPlayer is Human))
        {
            TimerController.ScheduleEvent (1f, NextStep);
        }

		foreach(IGameInteractionEventListener subscriber in _subscribersInteraction){
            subscriber.BattleStarted();
        }
	}
    
    /// <summary>
    /// Pushes each active unit's current buffs onto its view. Units without a view are skipped.
    /// </summary>
    private void UpdateBuffs(){
        foreach (var unit in BattleRunner.AllActiveUnits()){
            var unitView = GetUnitView(unit);

            if (unitView != null && _battleHud != null){
                var unitInfo = BattleRunner.GetVisualInfoForUnit(unit);
                _battleHud.UpdateBuffs(unitView, unitInfo.Buffs);
            }
        }
    }
    
    /// <summary>
    /// An owner without a view, such as the environment player, gets Count + 1. That value differs
    /// from every real index and from the environment view's index, Count. Example: with two
    /// players, the indices are 0 and 1, the environment view is 2 and an unknown owner is 3.
    /// </summary>
    private int GetPlayerIndex(BaseHeroPlayer owner) {
        PlayerView playeView;
        if (_players.TryGetValue(owner, out playeView)) {
            return playeView.Index;
        }

        return _players.Count + 1;
    }
    
    /// <summary>
    /// Linear search by view index. Returns null for any index not held by a player in _players,
    /// including the environment view's index.
    /// </summary>
    public BaseHeroPlayer GetPlayer(int index) {
        foreach (var player in _players) {
            if (player.Value.Index == index) {
                return player.Key;
            }
        }

        return null;
    }
    
    
    /// <summary>
    /// For each active unit, records its unit id and owner index so the setup can be reproduced.
    /// </summary>
    private void SavePlacements() {
        foreach (var unit in _runner.AllActiveUnits()) {
            IUnitDefinition definition = _runner.GetUnitDefinition(unit, null);
            _recorder.RecordPlacement(unit, definition.ViewDefinition.UnitId, GetPlayerIndex(unit.Owner));
        }
    }

    /// <summary>
    /// Acts only when the view and the runner agree it is a Human's turn and no AI coroutine is
    /// running. It closes the player view's turn, ends the turn in the runner, and lets NextStep
    /// start whoever plays next.
    /// </summary>
    private void EndPlayerTurn(){
	    
        if (_runner.CurrentPlayer() == _currentPlayer && _currentPlayer is Human && !_isAIThinking) {
            PlayerView playerView = GetPlayerView(_runner.CurrentPlayer());
            playerView.EndTurn ();
            _runner.EndTurn ();
            NextStep ();
        }
    }
    
    /// <summary>
    /// Plays one recorded action and advances the turn if needed. While the battle continues and a
    /// Replay player is current, it schedules NextStep again after one second, which runs the next
    /// replay step.
    /// </summary>
    private void ReplayTurn(){
        TileObjectAction action = _reproducer.Play ();
        _runner.ExecutePlayerAction(action);
        _runner.ChangeTurnIfNeeded ();
        DebugLog.Info ("Ended Replay Step. Switching currentPlayer");
        if (!_runner.IsOver() && _runner.CurrentPlayer() is Replay) {
            TimerController.ScheduleEvent (1f, NextStep);
        }
    }
    
    /// <summary>
    /// Runs AI players' turns across frames. Each pass enumerates GetPlayerActionStep for the
    /// current player. Null items only count as evaluations; non-null actions are recorded and
    /// executed. After a pass the runner changes turn if needed, and the loop repeats until a Human
    /// is current or the battle ends, in which case the recorder stops.
    /// </summary>
    private IEnumerator AITurn(){
       
        _isAIThinking = true;
        
        float frameStart = UnityEngine.Time.unscaledTime;
        
        Stopwatch watch = new Stopwatch ();

        int actionsChecked = 0;
        int framesNeeded = 0;
        
        watch.Start ();
        DebugLog.Info ("AITurn(): {0}", _runner.CurrentPlayer() is Human);
        while (!(_runner.CurrentPlayer () is Human)) {
            
            bool foundAnAction = false;
            foreach (TileObjectAction action in _runner.GetPlayerActionStep(_runner.CurrentPlayer())) {

                // A non-null item is an action to record and execute, and it resets the evaluation
                // and frame counters used in the log.
                if(action != null) {
					DebugLog.Info ("AITurn evaluated: {0}, frames: {1}, Action(): {2}", actionsChecked, framesNeeded, action);
                    _recorder.Record (action);
                    _runner.ExecutePlayerAction (action);
                    foundAnAction = true;
                    actionsChecked = 0;
                    framesNeeded = 0;
                }
                actionsChecked++;
                
				// Yields a frame once more than 0.008 seconds have passed since frameStart, so
				// long AI evaluations are spread over several frames.
				if(UnityEngine.Time.realtimeSinceStartup - frameStart > 0.008f) {
                    yield return null;
                    framesNeeded++;
                    frameStart = UnityEngine.Time.unscaledTime;
                }
            }

            if (!foundAnAction) {
                DebugLog.Warning ("AI Error, GetPlayerActionStep() should always return an action at the end.");
            }
            DebugLog.Info ("AITurn TurnOver(): {0}", _runner.Game.TurnSystem().TurnOver());
            _runner.ChangeTurnIfNeeded ();
            if (_runner.IsOver ()) {
                _recorder.Stop ();
                break;
            }
        }

        // Once a Human is current, waits for the visualizer to finish showing the AI's events. If
        // the turn has moved away from the Human by then, the flag is cleared and a fresh AITurn
        // is started.
        if(_runner.CurrentPlayer() is Human) {
            watch.Stop ();

            DebugLog.Info ("AITurn took {0}", watch.ElapsedMilliseconds);

            DebugLog.Info ("AITurn TurnOver() waiting until all visual events of the AI finished");
            yield return StartCoroutine (_visualizer.WaitUntilFinishedOrEndOfTurnFinished ());
            DebugLog.Info ("AITurn TurnOver() done waitin. Current Player is {0}", _runner.CurrentPlayer());

            if (!(_runner.CurrentPlayer () is Human)) {
                _isAIThinking = false;
                StartCoroutine (AITurn ());
            }
        }
        
        _isAIThinking = false;
    }
	
	/// <summary>
	/// Central turn dispatcher, called after human actions, after EndPlayerTurn and from scheduled
	/// events. While the battle runs, a Human current player lets the runner change turn, a Replay
	/// player plays one step, and otherwise an AITurn starts if none is running and the runner's
	/// current player is not Human. When the battle is over, it marks the stage Finished and stops
	/// the recorder.
	/// </summary>
	private void NextStep(){
	    
        bool isOver = _runner.IsOver ();
        if (!isOver) {
            
            if (_currentPlayer is Human) {
                _runner.ChangeTurnIfNeeded();
            }
            if (_currentPlayer is Replay) {
                ReplayTurn ();
            }
            else if (!_isAIThinking && !(_runner.CurrentPlayer() is Human)) {
                StartCoroutine (AITurn ());
            }
        }
        else {
            _battleStage = BattleStage.Finished;
            TimerController.UnScheduleEvent ("test");
            _recorder.Stop();
        }
		
    }

    /// <summary>
    /// Only for Human players. The turn ends automatically when no unit still has something to do.
    /// A unit blocks the end if it has not moved but can still act, if it can act and has an
    /// ability predicting damage on a unit that is not the current player's, or if it can act and
    /// holds an unused RainOfFire or tree ability. Returns true when it ended the turn.
    /// </summary>
    private bool CheckAutoEndOfTurn() {
		
		if (_currentPlayer is Human) {

			bool endTurn = true;

			foreach (var tileObject in _currentPlayer.Units) {

				var baseUnit = (BaseUnit)tileObject;
				var unitVisualInfo = _runner.CachedVisualInfos.GetVisualInfoForUnit (baseUnit);

				UnitView unitView = GetUnitView (baseUnit);

				if ((!unitView.HasMoved () && unitView.HasAction ()) ||
					(unitView.HasAction () && hasEstimates (unitVisualInfo, baseUnit))) {
					endTurn = false;
					break;
				}
								
				if (unitView.HasAction())
				{
					for (int i = 0; i < baseUnit.Abilities.Count; i++)
					{
						var singleUseAbility = baseUnit.Abilities[i] as SingleUseAbility;
						if (singleUseAbility is RainOfFire || singleUseAbility is TreeOfHealingAbility || singleUseAbility is TreeOfCorruptionAbility)
						{
							if (!singleUseAbility.Used)
							{
								endTurn = false;
								// This break only leaves the ability loop. The unit loop keeps
								// running, but endTurn is already false.
								break;
							}
						}
					}
				}
			}

			if (endTurn) {
				EndPlayerTurn ();
				return true;
			}

			return false;
		}

        return false;
    }
    
    private void OnVisualizerChangedTurn(BaseHeroPlayer player) {
        _currentPlayer = player;
    }
	
	/// <summary>
	/// Looks up the owner's view index, or -1 when the owner has no entry in _players. With -1, the
	/// private overload keeps unit.Owner as the player and skips the HUD updates.
	/// </summary>
	public void RemoveUnit(BaseUnit unit) {
        
		var playerIndex = -1;
		PlayerView playerView = null;
		if (_players.TryGetValue(unit.Owner, out playerView)) {
			playerIndex = playerView.Index;
        }

        RemoveUnit (unit, playerIndex);
	}
    
    /// <summary>
    /// Only drops the mapping; the view object itself is left alone.
    /// </summary>
    public void RemoveTileItem(TileItem tileItem) {
        _tileItemViews.Remove (tileItem);
    }

    public BattleView.RegimentCoreGamePortraitWidget GetUnitPortrait(BaseUnit unit) {
    	return _battleHud.GetUnitPortrait (GetUnit (unit));
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for an item that has no view.
    /// </summary>
    public TileItemView GetTileItemView(TileItem tileItem) { return _tileItemViews [tileItem]; }
    public IEnumerable<TileItemView> GetTileItemViews() { return _tileItemViews.Values; }

    public UnitView GetUnitView(BaseUnit unit) {
        return _unitViews.GetUnitView (unit);
    }

    public UnitResult GetUnitResult(BaseUnit unit) {
    	return _resultsInfo.GetUnitResult (unit);
    }

	private TileView GetTileView(ITile tile){
		return _boardView.GetTileView (tile);
	}

	/// <summary>
	/// Checks the player map first, then the environment player, and returns null for anyone else.
	/// </summary>
	public PlayerView GetPlayerView(BaseHeroPlayer player){  
        PlayerView playerView;
        if (_players.TryGetValue(player, out playerView)) {
            return playerView;
        }
        if (player == _runner.CurrentState().EnvironmentPlayer) {
				return EnvironmentPlayerView;
        }
        return null;
       
    }

	public BaseHeroPlayer GetPlayer(IPlayerDefinition playerDefinition)
	{
		return _runner.GetPlayer(playerDefinition);
	}

    /// <summary>
    /// Builds a new Unit wrapper on every call. Environment units take their definition from
    /// GetEnvUnitDefinition. The as SimpleRanged cast passes null for units of other types.
    /// </summary>
    public IUnit GetUnit(BaseUnit unit) {
        if (unit is EnvironmentUnit)
        {
            return new Unit(unit as SimpleRanged, _runner.GetEnvUnitDefinition(unit, null), this, _boardView, _runner.CachedVisualInfos, _runner.UncachedVisualInfos);
        }
        else
        {
            return new Unit(unit as SimpleRanged, _runner.GetUnitDefinition(unit, null), this, _boardView, _runner.CachedVisualInfos, _runner.UncachedVisualInfos);
        }
    }

    /// <summary>
    /// Reverse lookup by linear scan over the active units, comparing each unit's view. Returns
    /// null when no active unit owns this view.
    /// </summary>
    public BattleView.UIStateMachine.IUnit GetUnit (UnitView unit){
        var units = _runner.AllActiveUnits ();
        foreach (var u in units) {
            if (_unitViews.GetUnitView (u) == unit) {
                return GetUnit (u);
            }
        }
        return null;
    }

	public IUnitDefinition GetUnitDefinition(BaseUnit unit){
		return _runner.GetUnitDefinition(unit, null);
	}
	
	/// <summary>
	/// Fetched lazily from this GameObject. If the component is missing, _sounds stays null and the
	/// lookup is repeated on every access.
	/// </summary>
	private SoundsCollection sounds { 
        get {
			if (_sounds == null) {
				this._sounds = gameObject.GetComponent<SoundsCollection> ();
			}
		    return _sounds; 
		}
	}
	
	/// <summary>
	/// Sorts the tapped tile into environment unit, enemy unit (any unit not in the current
	/// player's list), own unit or empty tile. The tap goes to the matching state-machine handler,
	/// and listeners are notified only on success. During Setup the tap also reports
	/// EmptyTileSelected and tries a spawn, and success is true if either path succeeds.
	/// </summary>
	public bool SelectObject(int x, int y){
		
        BaseUnit target = _runner.GetUnit (x, y);
        bool success = false;
        if (target != null) {
			if(target.Owner == _runner.CurrentState().EnvironmentPlayer)
            {
                Console.WriteLine("TappedEnvironmentUnit");
                success = BattleUIStateMachine.TappedEnvironmentUnit(GetUnit(target));
                if (success) {
                    foreach (IGameInteractionEventListener listener in _subscribersInteraction) {
                        listener.EnvironmentUnitSelected();
                    }
                }
                
            }
            else if (!_currentPlayer.Units.Contains (target)) {
                Console.WriteLine ("TappedEnemyUnit");
                success = BattleUIStateMachine.TappedEnemyUnit (GetUnit (target));
                if (success) {
                    foreach (IGameInteractionEventListener listener in _subscribersInteraction) {
                        listener.EnemyUnitSelected();
                    }
                }
            }
            else{
                Console.WriteLine ("TappedOwnUnit");
                success = BattleUIStateMachine.TappedOwnUnit (GetUnit (target));
                if (success) {
                    foreach (IGameInteractionEventListener listener in _subscribersInteraction) {
                        listener.PlayerUnitSelected();
                    }
                }
            }
        }
        else {
			
            if (sounds != null) {
                sounds.PlaySound ("TileTap");
            }

            success = BattleUIStateMachine.TappedEmptyTile (_runner.GetTile(x, y));
            if(success){
                foreach (IGameInteractionEventListener listener in _subscribersInteraction) {
                    listener.EmptyTileSelected(x, y);
                }
            }
        }
        
        // In Setup, listeners get EmptyTileSelected even for occupied tiles, and TrySpawn is
        // always evaluated so its effect is not skipped by short-circuiting.
        if (_battleStage == BattleStage.Setup){
            foreach (IGameInteractionEventListener listener in _subscribersInteraction) {
                listener.EmptyTileSelected(x, y);
            }
            success = TrySpawn (_runner.GetTile(x, y)) || success;
		}
			
        return success;
    }

    public void HandleOnScreenTouched() {
        _executor.HideTurnIndicator();
    }
	
	/// <summary>
	/// Listeners are told about outside taps only when the battle is not Active, while the state
	/// machine is told in every stage.
	/// </summary>
	public void SelectOutside(){
        if (_battleStage != BattleStage.Active) {
            foreach (IGameInteractionEventListener listener in _subscribersInteraction) {
                listener.OutsideSelected();
            }
        }
											
		if (BattleUIStateMachine != null) {
			BattleUIStateMachine.TappedOutsideBattlefield ();
		}
    }

    public void MoveAttack(IUnit unit, ITile pendingMovementTile, ITile attackTile){
        MoveUnit (unit, pendingMovementTile);
        AttackTarget (unit.Base, attackTile);
    }
    
    /// <summary>
    /// Marks the view moved, records the move and applies it straight to the current state rather
    /// than through ExecutePlayerAction. It then checks whether the turn can end automatically.
    /// </summary>
    public void MoveUnit(IUnit unit, ITile pendingMovementTile){
        unit.View.MarkMoved ();
        var action = new MoveAction (unit.Base, pendingMovementTile);
        _recorder.Record (action);
        action.Apply (_runner.CurrentState ());
        CheckAutoEndOfTurn ();
    }

    public void SelectedAbility(IAbility ability){
        BattleUIStateMachine.TappedAbility(ability);
        foreach (IGameInteractionEventListener listener in _subscribersInteraction) {
            listener.AbilitySelected(ability);
        }
    }
    
    /// <summary>
    /// Setup-only placement on a spawn point; returns false for other tiles or while a spawn is in
    /// flight. Tapping the tile that holds the selected unit removes it. Otherwise any occupant is
    /// removed first, then the selected unit is added if it is off the board and under
    /// MaxUnitsToBringByPlayer, or moved here if already placed. Example: with a cap of 3 and 3
    /// placed, tapping an occupied point removes the occupant, leaving 2, so the new unit is added.
    /// Any spawn-point tap returns true.
    /// </summary>
    private bool TrySpawn (ITile tile) {

		if (isSpawningUnity) {
            return false;
        }

        if (_boardView.isSpawnPoint (tile)) {
            TileObject content = _runner.GetContent (tile);
            var playerIndex = _boardView.GetOwnerIndexOfSpawnPoint (tile);
            var selectedUnit = _battleHud.GetSelectedUnitForPlayer (playerIndex);
            if (selectedUnit != null && selectedUnit == content) {
                RemoveUnit (selectedUnit, playerIndex); 
            }
            else {
                if (content != null) {
                    RemoveUnit (content as BaseUnit, playerIndex);
                }
                
                var amountOfPlacedUnits = AmountOfPlacedUnits(playerIndex);
                
                var notPlacedUnitLimitReached = amountOfPlacedUnits >=
                                                BattleDefinition.BattleConfig.MaxUnitsToBringByPlayer;

                if (selectedUnit != null) {
                    if (!selectedUnit.Owner.Units.Contains(selectedUnit) && !notPlacedUnitLimitReached)
                    {
                        _runner.AddUnitToPlayer(playerIndex, selectedUnit, tile);

                        foreach (BattleView.IGameInteractionEventListener listener in _subscribersInteraction)
                        {
                            listener.PlayerUnitPlaced();
                        }
                    }
                    else if(selectedUnit.Owner.Units.Contains(selectedUnit)){
                        _runner.MoveUnit(selectedUnit, tile);
                        
                        var unitView = _unitViews.GetUnitView (selectedUnit);
                        unitView.SetPosition (GetTileView(tile).Position());
                        
                        var view = _runner.GetVisualInfoQuery(selectedUnit);
                        
                        _battleHud.UpdateSetup(playerIndex, selectedUnit);
                        _battleHud.UpdateBuffs(unitView, view.Buffs);
                    }
                }
            }
            return true;
        }
    	return false;
    }
	
	/// <summary>
	/// True as soon as one active ability, evaluated from the unit's current tile, predicts damage
	/// on a target not owned by _currentPlayer.
	/// </summary>
	private bool hasEstimates(IUnitVisualInfo unitInfo, TileObject unit){
		foreach (var ability in unitInfo.ActiveAbilities) {
			var damagePredictionTargets = unitInfo.GetDamagePredictionTargets(ability, unit.CurrentTile);

            if (damagePredictionTargets.Keys.Where(k => k.Owner != _currentPlayer).Count() > 0)
                return true;
			
		}
		return false;
	}

    /// <summary>
    /// Selecting a portrait in army setup lifts the unit off the board if it is already placed.
    /// Every unit of the other players then shows a decimate icon when CounterTable says the
    /// selected unit's class counters theirs, and hides it otherwise.
    /// </summary>
    private void SelectedPortraitInArmySetup(BaseUnit selectedUnit) {

        BattleUIStateMachine.HandleSelectedPlacementPortrait(GetUnit(selectedUnit));

        if (_unitViews.HasUnit(selectedUnit))
        {
            RemoveUnit(selectedUnit, GetPlayerView(selectedUnit.Owner).Index);
        }
        
        var players = _runner.GetPlayers();
        foreach (var player in players) {
			foreach (BaseUnit enemy in player.Units) {
				if (player != selectedUnit.Owner)
                {
                    bool counters = CounterTable.Counters(selectedUnit.DamageSystem.Class, enemy.DamageSystem.Class);
					UnitView enemyView = GetUnitView (enemy);
					if (counters) {
						enemyView.ShowDecimateIcon ();
					} else {
						enemyView.HideDecimateIcon ();
					}
                }
            }
        }
    }

    /// <summary>
    /// Tells listeners whether an own or an enemy unit was selected, based on the owner being
    /// Human, and then passes the unit to the state machine. Views that map to no active unit are
    /// ignored.
    /// </summary>
    private void HandleOnUnitPortraitClicked(BattleExtension.UnitView selectedUnit) {

        var unit = GetUnit(selectedUnit);
        if (unit != null && unit.Base != null)
        {
            if (GetUnit (selectedUnit).Base.Owner is Human) {
                foreach (IGameInteractionEventListener listener in _subscribersInteraction) {
                    listener.PlayerUnitSelected();
                }
            }
            else{
                foreach (IGameInteractionEventListener listener in _subscribersInteraction) {
                    listener.EnemyUnitSelected();
                }
            }
            BattleUIStateMachine.TappedPortrait(unit);
        }
    }

    /// <summary>
    /// Only a Human current player may attack. The view is marked used and the HUD updated before
    /// the ability is checked, so a unit whose current ability is not active still ends up marked
    /// used. The action is assigned to the player, recorded, executed by the runner, and followed
    /// by NextStep and the auto-end check.
    /// </summary>
    public void AttackTarget(BaseUnit attacker, ITile targetTile) {
        var player = _currentPlayer as Human;
        if (player == null) 
        {
			DebugLog.Warning("Player tried to attack a unit during the AI's turn.");
            return;
        }

        if (attacker == null) 
        {
            return;
        }

        var unit = GetUnitView(attacker);
        if (unit == null) {
            return;
        }

        unit.MarkUsed ();

        if (_battleHud == null){
            return;
		}

        _battleHud.MarkUnitAsUsed(unit);

        IActiveAbility ability = unit.GetCurrentAbility () as IActiveAbility;

		if (ability == null) {
			return;
		}

        if(_runner == null || attacker == null || targetTile == null || ability == null) {
            return;
        }

        TileObjectAction action = _runner.GetAbilityActions(attacker, targetTile, ability);
        player.AssignAction(action);
        if (_recorder != null) {
            _recorder.Record(action);
        }

        _runner.ExecutePlayerAction ();

        NextStep ();
        CheckAutoEndOfTurn ();
    }

    /// <summary>
    /// View indices follow GetPlayers order starting at 0, and the environment player's view takes
    /// the next index after the last player.
    /// </summary>
    private void InitPlayers(){
        _players = new Dictionary<BaseHeroPlayer, PlayerView> ();

        int index = 0;
        foreach (var p in _runner.GetPlayers()) {
            var playerView = new PlayerView ("test", p, index);
            _players.Add(p, playerView);
            index++;
        }
        EnvironmentPlayerView = new PlayerView("test", _runner.CurrentState().EnvironmentPlayer, index);
    }

    /// <summary>
    /// Computed once before the battle starts and handed to the visualizer. The field keeps the
    /// value for later unit view builds.
    /// </summary>
    private void InitPreBattleHighestDamage() {

        preBattleHighestDamage = _runner.ComputePreBattleHighestDamage();

        _visualizer.ChangeHighestDamage(preBattleHighestDamage);
    }

    /// <summary>
    /// For each player, max is the smallest of owned units, spawn points and the configured
    /// maximum; min is the configured minimum capped at the owned units, and never below 0.
    /// Example: 5 units, 4 spawn points, max 6 and min 2 give min 2 and max 4. With a single unit,
    /// both become 1.
    /// </summary>
    private void SetupPreparation(){
        for (int i = 0; i < BattleDefinition.Players.Count (); i++) {
            int numberOfUnits = AmountOfPlayerOwnedUnits (i);
            int amountOfSpawnPoints = _boardView.AmountOfSpawnPoints(i);

            int maxUnitsByPlayer = Math.Min(Math.Min(numberOfUnits, amountOfSpawnPoints), BattleDefinition.BattleConfig.MaxUnitsToBringByPlayer);
            int minUnitsToBringByPlayer = Math.Max(Math.Min(numberOfUnits, BattleDefinition.BattleConfig.MinUnitsToBringByPlayer), 0);

			_contextualHud.SetUnitsConstraints (i, minUnitsToBringByPlayer, maxUnitsByPlayer);
		}
    }

    private void HideSpawns(){
        _boardView.HideSpawns();
    }

    private PlacementTypes PlacementTypeOfPlayer(int playerIndex){
        return BattleDefinition.Players.ElementAt (playerIndex).Placement;
    }

    /// <summary>
    /// During setup a player's Units list holds only the units already placed on the board, so its
    /// count is the number placed.
    /// </summary>
    private int AmountOfPlacedUnits(int playerIndex){
        var player = _players.First (arg => arg.Value.Index == playerIndex).Key;
        return player.Units.Count;
    }
    
    private int AmountOfPlayerOwnedUnits(int playerIndex){
        var playerDefinition = BattleDefinition.Players.ElementAt (playerIndex);
        return playerDefinition.Units.Count();
    }
    
    
    /// <summary>
    /// For each recorded placement, scans every unit definition for one whose unit id and owner
    /// index match the record.
    /// </summary>
    private void PlaceReplay(){
        foreach (var record in _reproducer.GetRecords().Placements) {
            BaseUnit u = null;
            foreach (var playerDefinition in BattleDefinition.Players) {
                foreach (var unitDefinition in playerDefinition.Units) {
                    var unit = _runner.GetUnit (unitDefinition);
                    var playerIndex = GetPlayerIndex(unit.Owner);
                    if (unitDefinition.ViewDefinition.UnitId == record.UnitName && playerIndex == record.PlayerIndex) {
                        u = unit;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only items whose id contains the loot-wagon type get views. Each view is registered under
    /// its tile's item when the factory calls back. A null ItemData places nothing.
    /// </summary>
    private void PlaceItems(){
        var boardDefinition = BattleDefinition.Board;
        if(boardDefinition.ItemData != null){
            var buildings = boardDefinition.ItemData.Where(i => i.ItemId.Contains(LoadingConstants.TYPE_LOOT_WAGON));
            foreach (var building in buildings) {
                ITile tile = _runner.GetTile(building.X, building.Y);
                _tileItemViewFactory.BuildView(
                    tile.Item,
                    GetTileView(tile),
                    building,
                    (tileItemView) =>
                    {
                        _tileItemViews.Add(tile.Item, tileItemView);
                    }
                );
            }
        }
    }
    
	/// <summary>
	/// Auto-places units for every non-Manual player. Unit i of player p goes to the spawn datum
	/// with Player p and Index i, and a unit with no matching datum stays off the board.
	/// playerIndex counts Manual players too, so it matches the definition order. Each placed unit
	/// adds one to unitsToLoad, and the guard from Load is removed at the end.
	/// </summary>
	private void PlaceUnits(){
        var playerIndex = 0;
        foreach (var playerDefinition in BattleDefinition.Players) {
            if (playerDefinition.Placement != PlacementTypes.Manual) {
                DebugLog.Info("Autoplacing Player: {0}", playerDefinition);
                int unitIndex = 0;
                foreach (var unitDefinition in playerDefinition.Units) {
                    var unit = _runner.GetUnit (unitDefinition);
                    ISpawnData spawnData = null;
                    foreach (var spawnDatum in BattleDefinition.Board.SpawnData) {
                        if (spawnDatum.Player == playerIndex && spawnDatum.Index == unitIndex) {
                            spawnData = spawnDatum;
                            break;
                        }
                    }
                    if (spawnData != null) {
                        unitsToLoad++;
                        DebugLog.Info("Placing unit {0} of player {1} to ({2},{3}):{4}", unitIndex, playerIndex, spawnData.X, spawnData.Y,  _runner.CurrentState().Board.TileAt (spawnData.X, spawnData.Y));
                        _runner.AddUnitToPlayer (playerIndex, unit, _runner.GetTile(spawnData.X, spawnData.Y));
                    }
                    unitIndex++;
                }
            }
            playerIndex++;
        }

        // Removes the guard added in Load. With no auto-placed units the count reaches zero here,
        // and loading completes at once.
        unitsToLoad--;
        if (unitsToLoad == 0) {
            if (!IsLoaded) {
                OnUnitsLoaded();
            }
        }
    }

	/// <summary>
	/// A non-negative index makes the runner's player at that index the owner for view and HUD
	/// purposes, and fills in unit.Owner if it is null. The view is fetched before it leaves
	/// _unitViews so the player view and HUD can still use it. In Setup the unit is only dropped
	/// from the results; afterwards the removal counts as a loss for the owner's side, and the HUD
	/// records a kill when the index is known.
	/// </summary>
	private void RemoveUnit(BaseUnit unit, int playerIndex = -1){
        var player = unit.Owner;
        
        if (playerIndex != -1) {
            player = _runner.GetPlayer(playerIndex);
        }
        
        var playerView = GetPlayerView (player);

		if (unit.Owner == null) {
			unit.Owner = player;
		}

        _runner.RemoveUnit (unit);
        var unitView = _unitViews.GetUnitView(unit);
        
        if (_battleStage == BattleStage.Setup) {
            _resultsInfo.RemoveUnit(unit);
        }

        playerView.RemoveUnit (unitView);
        _unitViews.RemoveUnit(unit);

        if (playerIndex != -1) {
            _battleHud.UnitRemovedFromBattlefield(playerIndex, unitView, unit);
        }
        
        if (_battleStage != BattleStage.Setup) {

            if (unit.Owner is Human) {
                _resultsInfo.LoseUnit ();
            }
            else if (unit.Owner is EnvironmentAI) {
                _resultsInfo.LoseEnvironmentUnit ();
            }
            else {
                _resultsInfo.LoseEnemyUnit ();
            }

            if (playerIndex != -1) {
                _battleHud.UnitKilled(playerIndex);
            }
        }
	}
    
    /// <summary>
    /// Registers a finished view with the view map, the player's view and the results.
    /// Non-environment units are also announced to the HUD and get buffs when visual info was
    /// passed. onUnitLoaded runs last, which is where the load counter is decremented.
    /// </summary>
    private void OnBuildView(BaseUnit baseUnit, Action<UnitView> onUnitLoaded, UnitView unitView, BaseHeroPlayer player, IUnitVisualInfo vinfo = null) {
        
        _unitViews.AddUnit (baseUnit, unitView);
        GetPlayerView (player).AddUnit (unitView);
        AddUnitToResultsInfo (baseUnit, unitView, player);
        if (player != _runner.CurrentState().EnvironmentPlayer) {
			var unit = GetUnit (baseUnit);
			_battleHud.UnitPlacedOnBattlefield(unit);
            if (vinfo != null) {
                _battleHud.UpdateBuffs(unitView, vinfo.Buffs);
            }
        }

        onUnitLoaded.Invoke(unitView);
    }
    
	/// <summary>
	/// Environment units are routed to CreateEnvUnitView. isSpawningUnity stays true until the
	/// build finishes. The definition and visual info are read before building, and onLoaded
	/// decrements unitsToLoad, runs OnUnitsLoaded at zero and then the caller's callback.
	/// </summary>
	public void CreateUnitView(SpawnContext Context, BaseHeroPlayer player, BaseUnit baseUnit, ITile tile, Action<UnitView> unitLoadedCallback){
        if (player == _runner.CurrentState().EnvironmentPlayer) {
            CreateEnvUnitView(Context, baseUnit, tile, unitLoadedCallback);
            return;
        }
        isSpawningUnity = true;

        IUnitDefinition definition = _runner.GetUnitDefinition(baseUnit, Context);
        var vinfo = _runner.GetVisualInfoQuery(baseUnit);
        Action<UnitView> onLoaded = (unitView) => {
            isSpawningUnity = false;
            DebugLog.Info("UnitsTOLoad={0}", unitsToLoad);
            unitsToLoad--;
            if (unitsToLoad == 0) {
                OnUnitsLoaded();
            }

            if (unitLoadedCallback != null) {
                unitLoadedCallback.Invoke(unitView);
            }
        };

        _unitViewFactory.BuildView(
            definition.ViewDefinition,
            baseUnit, 
            GetPlayerIndex(player),
            0,
            GetTileView(tile),
            TimerController,
            preBattleHighestDamage,
            (unitView) =>
            {
                OnBuildView(baseUnit, onLoaded, unitView, player, vinfo);
            }
        );

	}
    /// <summary>
    /// Same flow as CreateUnitView, but it uses the environment definition and owner, passes no
    /// player index and no visual info, so no buffs are applied.
    /// </summary>
    private void CreateEnvUnitView(SpawnContext Context, BaseUnit baseUnit, ITile tile, Action<UnitView> unitLoadedCallback)
    {
        isSpawningUnity = true;
        IEnvironmentUnitDefinition definition = _runner.GetEnvUnitDefinition(baseUnit, Context);
        var player = _runner.CurrentState().EnvironmentPlayer;
        Action<UnitView> onLoaded = (unitView) =>
        {
            isSpawningUnity = false;
            unitsToLoad--;
            if (unitsToLoad == 0)
            {
                OnUnitsLoaded();
            }
            if (unitLoadedCallback != null)
            {
                unitLoadedCallback.Invoke(unitView);
            }
        };
        _unitViewFactory.BuildView(
            definition,
            baseUnit,
            0,
            GetTileView(tile),
            TimerController,
            preBattleHighestDamage,
            (unitView) =>
            {
                OnBuildView(baseUnit, onLoaded, unitView, player);
            }
        );
    }
    
    /// <summary>
    /// Units are filed under the player configuration's Id when the definition is a
    /// MonoPlayerConfiguration, and otherwise under the player index as text. Example: a player at
    /// index 1 without such a configuration is filed as "1".
    /// </summary>
    private void AddUnitToResultsInfo(BaseUnit unit, UnitView unitView, BaseHeroPlayer player) {
        
        IPlayerDefinition definition = _runner.GetPlayerDefinition(player);
        var playerConfig = definition as MonoPlayerConfiguration;
        var playerIndex = GetPlayerIndex(player);
        var name = playerIndex.ToString();
        
        if (playerConfig != null) {
            name = playerConfig.Id;
        }
        
        _resultsInfo.AddUnit (unit, unitView, name);
    }

    public void HideDamagePredictions(){
        _unitViews.HideDamageEstimates();
    }

    private void HandleUnitInfoButtonPressed() {

        foreach (IGameInteractionEventListener listener in _subscribersInteraction) {
            listener.UnitInfoButtonPressed();
        }
    }

    /// <summary>
    /// Unity pause callback. Pausing during an active battle outside a tutorial opens the surrender
    /// flow.
    /// </summary>
    private void OnApplicationPause(bool paused) {
        if (paused) {
            bool isTutorialRunning = GameFlowManager._TutorialController.IsRunningTutorial();
            if (_battleStage == BattleStage.Active && !isTutorialRunning) {
                _battleHud.OnSurrenderButtonClicked();
            }
        }
    }

    /// <summary>
    /// Escape is the key Unity reports for the Android back button. An open tutorial popup is
    /// confirmed first. Otherwise, when the surrender button is visible, the retreat popup is
    /// toggled. The back-menu check is separate, so a visible back-menu button is also pressed in
    /// the same frame.
    /// </summary>
    private void Update() {
        if  (Input.GetKeyDown(KeyCode.Escape)) {
            var popup = FindObjectOfType<Tutorial.Steps.TutorialPopup>();
            
            if (popup != null) {
                popup.HandleOnConfirmClicked();
            }
            else {
                DebugLog.Info("Android Back Button pressed");
                if (_battleHud != null &&
                    _battleHud.SurrenderButton.gameObject.activeInHierarchy) {
                        if (_battleHud.RetreatPopup.gameObject.activeInHierarchy) {
                            _battleHud.OnCancelSurrenderClicked();
                        }
                        else {
                            _battleHud.OnSurrenderButtonClicked();
                        }
                }
                
                if (_battleHud != null &&
                    _battleHud.BackMenuButton.gameObject.activeInHierarchy) {
                        _battleHud.BackMenu();
                }
            }
        }
    }
}
