/*
 * Builds the scene object for a battle unit once its 3D model has been fetched through
 * Regiment3dFactory. Each BuildView overload requests an environment or battle model and hands the
 * result, with a holder name, to OnGotModel. That callback parents the model under a new holder
 * object and wraps it in a Unit3dView and a UnitView. It then adds animation state components and
 * the Lock hit effect, and attaches a stack-size counter, a base plate and a prediction widget.
 * Last, it passes the finished view to the caller's onModelLoaded.
 */
using BattleExtension.Configuration;
using BattleLogic.Units;
using UnityEngine;
using System;
using BattleLogic.Abilities;

namespace BattleView
{
    public class UnitViewFactory : IUnitViewFactory
    {
        /// <summary>
        /// Prototypes cloned for each unit: the stack-size counter and prediction widget, plus base
        /// plate prototypes indexed by player.
        /// </summary>
        private BattleRunnerPrototypes prototypes;
        private Regiment3dFactory           _regiment3dFactory;

        public UnitViewFactory(BattleRunnerPrototypes _prototypes)
        {
            prototypes = _prototypes;
            _regiment3dFactory = new Regiment3dFactory();
        }

        /// <summary>
        /// Exactly one of envDef and unitDef is expected to be non-null. When both are set, envDef
        /// wins and its ViewDefinition is given to UnitView. The model's state components are added
        /// before the view is positioned and before the child widgets are attached.
        /// </summary>
        private void OnGotModel(IEnvironmentUnitDefinition envDef, IUnitViewDefinition unitDef, BaseUnit unit, int playerIndex, int unitIndex, TileView tileView, 
                                TimerController timerController, Action<BattleExtension.UnitView> onModelLoaded, CharacterModelConfiguration modelConfig, string holderName)
        {
            // The model sits at the holder's origin, so moving the holder moves the model with it.
            GameObject go = new GameObject();
            go.name = holderName;
            modelConfig.Model.transform.parent = go.transform;
            modelConfig.Model.transform.localPosition = Vector3.zero;
            modelConfig.Model.SetActive(true);
            
            //create view
            BattleExtension.Unit3dView unit3dView = new BattleExtension.Unit3dView(modelConfig, timerController);
            BattleExtension.UnitView unitView = null;
            if(envDef != null)
            {
                unitView = new BattleExtension.UnitView(unitIndex.ToString(), unit as SimpleRanged, unit3dView, envDef.ViewDefinition, go);
            }
            else if (unitDef != null)
            {
                unitView = new BattleExtension.UnitView(unitIndex.ToString(), unit as SimpleRanged, unit3dView, unitDef, go);
            }
            InitModel(unit3dView, modelConfig);
            if (tileView != null)
            {
                unitView.SetPosition(tileView.Position());
            }

            // The base plate index is chosen in three layers. The caller's player index comes
            // first, then the environment unit's AllyIndex, then a BaseplateConfiguration on the
            // model, which overrides both. Example: an environment unit built with player 1,
            // AllyIndex 0 and no configurator gets base plate 0. Scale stays zero unless the
            // configurator sets a non-zero scale.
            BaseplateConfiguration configurator = modelConfig.Model.GetComponent<BaseplateConfiguration>();
            Vector3 scale = Vector3.zero;
            int playerIndxApplied = playerIndex;
            if (envDef != null)
            {
                playerIndxApplied = envDef.AllyIndex;
            }
            if (configurator != null)
            {
                playerIndxApplied = configurator.playerIndex;
                if(configurator.scale != Vector3.zero)
                {
                    scale = configurator.scale;
                }
            }
            // Facing uses the caller's player index, not the base plate index. Player 0 gets 90
            // degrees and player 1 gets 270, so the two sides turn in opposite directions.
            // Environment units are always built with player 1 and so get 270.
            modelConfig.Model.transform.Rotate(0.0f, 90.0f + 180.0f * playerIndex, 0.0f);
            unitView.AddStackSize(CreateUnitStackSize(unitView, unit));
            unitView.AddBasePlate(CreateUnitBasePlate(playerIndxApplied, unitView, scale));
            unitView.AddPredictions(CreateUnitPrediction(unitView, unit));

            // Units carrying a LightningAttackAbility switch the lightning UV animation on. Other
            // units switch it off explicitly whenever the controller exists.
            bool isLightningUnit = unit.Abilities.Find((ability) => ability is LightningAttackAbility) != null;

            var lightningAnimController = unitView.GetController<LightningUVAnimation>();
            if (lightningAnimController != null)
            {
                lightningAnimController.SetLightningAnimation(isLightningUnit);
            }

            onModelLoaded(unitView);
        }

        public void BuildView(IEnvironmentUnitDefinition definition,
                                        BaseUnit unit,
                                        int unitIndex,
                                        TileView tileView,
                                        TimerController timerController,
                                        float highestDamage,
                                        Action<BattleExtension.UnitView> onModelLoaded)
        {
            // Environment units use a fixed name prefix and always pass player index 1 to
            // OnGotModel.
            string holderName = "Player_Environment_Unit" + unitIndex;
            _regiment3dFactory.GetEnvironmentModel(definition.ViewDefinition, (CharacterModelConfiguration modelConfig) => {

                // OnGotModel runs from the factory's callback, so onModelLoaded fires whenever the
                // model arrives, not necessarily before BuildView returns.
                OnGotModel(definition, null, unit,
                                   1, unitIndex, tileView, timerController,
                                   onModelLoaded, modelConfig, holderName);
            });
        }

        public void BuildView(IUnitViewDefinition definition,
                                        BaseUnit unit,
                                        int playerIndex,
                                        int unitIndex,
                                        TileView tileView,
                                        TimerController timerController,
                                        float highestDamage,
                                        Action<BattleExtension.UnitView> onModelLoaded)
        {
            // Example: player 0, unit 3 gives "Player0_Unit3".
            string holderName = String.Format("Player{0}_Unit{1}", playerIndex, unitIndex);
            _regiment3dFactory.GetBattleModel(definition, (CharacterModelConfiguration modelConfig) => {

                OnGotModel(null, definition, unit,
                           playerIndex, unitIndex, tileView, timerController,
                           onModelLoaded, modelConfig, holderName);
            });
        }

		private StackSize.UnitViewStackSize CreateUnitStackSize (BattleExtension.UnitView unitView, BaseUnit unit) 
		{
			// The pivot hangs under the unit's shared UI panel at local offset (0, 0.5, -0.25).
			var stackSizePivot = new GameObject () {
				transform = {
                    parent = UnitUiPanel(unitView).cachedTransform,
                    localPosition = new Vector3 (0f, 0.5f, -0.25f)
                },
                name = "StackSizePivot"
			};

			var unitViewStackSize = UnityEngine.Object.Instantiate (prototypes.UnitViewStackSizePrototype);
			unitViewStackSize.gameObject.SetActive (true);
            // A negative remaining count is shown as 0; for example, -2 becomes 0.
            int unitsLeft = Math.Max(0, unit.DamageSystem.UnitsLeft);
            unitViewStackSize.Init(stackSizePivot.transform, unitsLeft, unit.DamageSystem.UnitStats.HP);

			return unitViewStackSize;
		}

		private UnitViewBasePlate CreateUnitBasePlate(int playerIndex, BattleExtension.UnitView unitView, Vector3 scale)
        {
			UnitViewBasePlate basePlate = new UnitViewBasePlate();
			// playerIndex must be a valid index into both base plate arrays, and the default and
			// selected prototypes at the same index form a pair.
			GameObject defaultBasePlatePrototype = prototypes.BasePlatesDefault[playerIndex];
			GameObject selectedBasePlatePrototype = prototypes.BasePlatesSelected[playerIndex];
            basePlate.Init(defaultBasePlatePrototype, selectedBasePlatePrototype, unitView.GetRootTransform(), unitView, scale);

			return basePlate;
		}

		private UnitViewPrediction CreateUnitPrediction (BattleExtension.UnitView unitView, BaseUnit unit) 
		{
			var prediction = UnityEngine.Object.Instantiate (prototypes.UnitViewPredictionsPrototype); 
			prediction.SetParent (UnitUiPanel (unitView).cachedTransform);
			return prediction;
		}

		/// <summary>
		/// Reuses the first UIPanel found under the unit root and creates one at depth 3, named
		/// "UiPanel", only when none exists. This way the stack-size counter and the prediction end
		/// up on the same panel.
		/// </summary>
		private UIPanel UnitUiPanel (BattleExtension.UnitView unitView) 
		{
			var unitTransform = unitView.GetRootTransform ();
			var panel = unitTransform.GetComponentInChildren<UIPanel> ();
			if (panel == null) {
				panel = NGUITools.AddChild<UIPanel> (unitTransform.gameObject);
				panel.depth = 3;
                panel.cachedGameObject.name = "UiPanel";
			}

			return panel;
		}

		/// <summary>
		/// Adds the idle, move, curve-flight, attack and get-hit components to the model and
		/// registers the states with Unit3dView. Particle pivots come from a
		/// CharacterParticlesPivots component on the model; GetComponent yields null when the model
		/// has none.
		/// </summary>
		private void InitModel (BattleExtension.Unit3dView unit3dView, CharacterModelConfiguration modelConfig)
        {
            var idleState = modelConfig.Model.AddComponent<NewIdleState>();
            var moveState = modelConfig.Model.AddComponent<NewMoveState>();
            var flyFilter = modelConfig.Model.AddComponent<CatmullRomCurveAnimator>();
            var attackState = modelConfig.Model.AddComponent<NewAttackState>();
            var getHitState = modelConfig.Model.AddComponent<NewGetHitState>();
            AddGeoFxTrigger(modelConfig);

            idleState.SetAnimationNumbers(1, 1, 1, 1);
            moveState.SetAnimationNumbers(0.3f, 1f);

            unit3dView.SetParticlePivots(modelConfig.Model.GetComponent<CharacterParticlesPivots>());
            unit3dView.InitStates(moveState, idleState, attackState, getHitState);
        }

        /// <summary>
        /// Registers a single effect entry keyed by the string "Lock", which AttackVisualStep later
        /// looks up through AbilityTypes.Lock.ToString(). The prefabs are loaded only after FXList
        /// is assigned, so they are loaded from the complete list.
        /// </summary>
        private void AddGeoFxTrigger(CharacterModelConfiguration modelConfig)
        {
            GeoFxTrigger triggerScript = modelConfig.Model.AddComponent<GeoFxTrigger>();
            triggerScript.FXList = new[]
            {
                new GeoFxTrigger.FxInfo()
                {
                    Ability = "Lock",
                    Fx = LoadingConstants.PARTICLE_HIT_LOCK
                }
            };
            triggerScript.LoadFxListPrefabs();
        }
    }
}
