/*
 * Turns battle-logic game-state events into queued visual steps. OnGameStateEvent calls Accept on
 * the event, which dispatches to the matching Visit overload. Each Visit builds VisualStep objects
 * (attacks, moves, damage, heals, turn-start waits) and adds them to one shared VisualSteps queue,
 * sometimes inside a StartParallelizing/StopParallelizing bracket so a group plays together.
 * Result statistics (damage dealt, kills, killing blows, XP) are written as soon as a step is
 * built, while view and HUD updates run later in step callbacks. _endOfTurnsEnqueued counts
 * turn-start steps that are queued but not yet started, and WaitUntilFinishedOrEndOfTurnFinished
 * polls it together with the queue's running flag.
 */
using BattleExtension;
using BattleExtension.Enumerations;
using BattleExtension.Formulas;
using BattleExtensions.Runner;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Effects;
using BattleLogic.StatsModifiers;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleView.UIStateMachine;
using BattleView.Players;
using HeroLinq;
using Hero.Audio;
using System;
using System.Collections;
using System.Collections.Generic;
using Tutorial;
using UnityEngine;
using BuffTypes = BattleExtension.BuffTypes;
namespace BattleView
{
	public class BattleEventVisualizer : IGameStateEventListener, IGameStateVisitor
	{
		private Tutorial.TutorialController _tutorial;
		/// <summary>
		/// Raised with the player whose turn begins. For non-Human players it fires when the event
		/// is visited. For Human players it fires when the queued turn-start step begins executing.
		/// </summary>
		public Action<BaseHeroPlayer> OnTurnChanged
		{
			get;
			set;
		}
		private VisualSteps _visualSteps;
		private BattleExtensions.Runner.BattleRunner _battleRunner;
		private IBattleEndBehaviour _battleEnd;
		private BattleResultsInfo _resultsInfo;
		public IViewDataSourceDelegate _unitsDelegate;
		private ITileViewSourceDelegate _tilesDelegate;
		private BattleHud _battleHud;
		private TimerController _timerController;
		private IXpFormula _xpFormula;
		/// <summary>
		/// Passed to GetDamageMeter whenever a portrait is refreshed. It is read inside step
		/// callbacks, so the value current at playback time is used, not the value when the step
		/// was built.
		/// </summary>
		private float _highestDamage;
		private BattleUIStateMachine _uiStateMachine;
		private SoundsCollection _sounds;
		private IMetaGameUnitCollection _metaGameUnitCollection;
		/// <summary>
		/// Incremented when a turn-change wait step is queued and decremented in that step's
		/// OnExecuteStart. A value above zero means some turn start is still waiting in the queue.
		/// </summary>
		private int _endOfTurnsEnqueued;
		public void ChangeHighestDamage(float highestDamage)
		{
			this._highestDamage = highestDamage;
		}
		public BattleEventVisualizer(BattleExtensions.Runner.BattleRunner battleRunner, IViewDataSourceDelegate unitsDelegate, ITileViewSourceDelegate tilesDelegate, BattleHud hud, TimerController timerController, IBattleEndBehaviour endBehaviour, BattleResultsInfo info, IXpFormula xpFormula, IBattleCameraInfo cameraInfo, BattleUIStateMachine uiStateMachine, Tutorial.TutorialController tutorial, SoundsCollection sounds, IMetaGameUnitCollection metaGameUnitCollection)
		{
			this._visualSteps = new VisualSteps();
			this._unitsDelegate = unitsDelegate;
			this._tilesDelegate = tilesDelegate;
			this._battleRunner = battleRunner;
			this._battleHud = hud;
			this._timerController = timerController;
			this._battleEnd = endBehaviour;
			this._resultsInfo = info;
			this._xpFormula = xpFormula;
			this._uiStateMachine = uiStateMachine;
			this._tutorial = tutorial;
			this._sounds = sounds;
			this._metaGameUnitCollection = metaGameUnitCollection;
		}
		/// <summary>
		/// After the event's visual steps are queued, the info popups are refreshed for every event
		/// type. That refresh happens before those steps have played.
		/// </summary>
		public void OnGameStateEvent(IGameStateEvent gameEvent)
		{
			gameEvent.Accept(this);
			this._battleHud.RefreshInfoPopups();
		}
		/// <summary>
		/// Returns 0 when no formula was supplied. Otherwise it reads the attacker's accumulated
		/// UnitResult statistics, so calling it before and after CalculateAttackStatistics gives
		/// the XP gained from the attacks recorded in between.
		/// </summary>
		private int CalculateCurrentUnitXP(BaseUnit unit)
		{
			if (this._xpFormula == null)
			{
				return 0;
			}
			UnitResult unitResult = this._unitsDelegate.GetUnitResult(unit);
			IMetaGameUnitContext metaGameUnitContext;
			// Human-owned units take their meta-game context from the player side. All other
			// owners use the enemy side, keyed by the same result Id.
			if (unit.Owner is Human)
			{
				metaGameUnitContext = this._metaGameUnitCollection.GetMetaGameUnitContextForPlayer(unitResult.Id);
			}
			else
			{
				metaGameUnitContext = this._metaGameUnitCollection.GetMetaGameUnitContextForEnemy(unitResult.Id);
			}
			return this._xpFormula.CalculateXP(unitResult.UnitType, unitResult.Statistics.TotalKillingBlows, unitResult.Statistics.TotalDamageDealt, unitResult.Statistics.InitialStackSize, metaGameUnitContext.FullStackSize);
		}
		public void Visit(UnitAttackedEvent attack)
		{
			this.ChainAttack(attack, false, 0, AbilityTypes.None);
		}
		/// <summary>
		/// Builds the attack step and queues it only when it is non-null. The step is also returned
		/// so callers can adjust it further. It is null when either unit has no view, and then no
		/// statistics are recorded.
		/// </summary>
		public AttackVisualStep ChainAttack(UnitAttackedEvent attack, bool isChaining, int animationId, AbilityTypes ability = AbilityTypes.None)
		{
			AttackVisualStep attackVisualStep = this.attackStepFromEvent(attack, animationId, isChaining, ability);
			if (attackVisualStep != null)
			{
				this.QueueVisualStep(attackVisualStep);
			}
			return attackVisualStep;
		}
		/// <summary>
		/// Asks the runner for a logic tile to face and maps it to its TileView. Gives null when
		/// the runner finds no tile.
		/// </summary>
		private TileView findBestLookAtTileForUnit(BaseUnit unit)
		{
			ITile tile = this._battleRunner.findBestLookAtTileForUnit(unit);
			TileView result = null;
			if (tile != null)
			{
				result = this._tilesDelegate.GetTileView(tile);
			}
			return result;
		}
		/// <summary>
		/// Builds the full attacker-and-defender animation for one attack. The defender's visual
		/// info is fetched first and captured for the hit callback. The method gives up with null
		/// before touching statistics if either view is missing, so statistics are recorded once
		/// for each attack step actually built.
		/// </summary>
		private AttackVisualStep attackStepFromEvent(UnitAttackedEvent attack, int animationId, bool isChaining = false, AbilityTypes ability = AbilityTypes.None)
		{
			IUnitVisualInfo visualInfoCached = this._battleRunner.GetVisualInfoForUnit(attack.Defender);
			UnitView attackerUV = this._unitsDelegate.GetUnitView(attack.Attacker);
			UnitView defenderUV = this._unitsDelegate.GetUnitView(attack.Defender);
			if (attackerUV == null || defenderUV == null)
			{
				return null;
			}
			// A portrait is only fetched for Human attackers. The XP text further down uses it
			// under the same Human check, so for other owners it stays null and is never read.
			RegimentCoreGamePortraitWidget attackerPortrait = null;
			if (attack.Attacker.Owner is Human)
			{
				attackerPortrait = this._unitsDelegate.GetUnitPortrait(attack.Attacker);
			}
			// XP is measured on both sides of CalculateAttackStatistics, so the difference is this
			// one attack's gain. For example, 40 before and 55 after queues "15" on the portrait
			// at hit time.
			int xpBefore = this.CalculateCurrentUnitXP(attack.Attacker);
			this.CalculateAttackStatistics(attack);
			int xpAfter = this.CalculateCurrentUnitXP(attack.Attacker);
			// Removal of a dead defender is handed to the synchronization object rather than run
			// directly. That object is given both the step-finished signal and the defender's
			// floating-text-queue-finished signal.
			BITandDeathAnimationSynchonization sync = new BITandDeathAnimationSynchonization(delegate
			{
				if (attack.DefenderDied)
				{
					this.RemoveBodyFromBattleField(attack.Defender, defenderUV);
				}
			});
			bool isLighning = attack.IsLightning;
			// Preloading at build time means the lightning hit effect already exists when the hit
			// callback spawns it later.
			if (isLighning)
			{
				GeoFxTrigger.PreloadLightningHitFx();
			}
			// The chaining flag reaches the step only when the defender survived, so a killed
			// target never shows a chain continuation. The first callback reports step completion
			// to the sync object. The second runs when the defender is hit and receives particle
			// pivot info from the attacker's animation.
			AttackVisualStep attackVisualStep = new AttackVisualStep(attackerUV, defenderUV, attack.CappedDamage, attack.DefenderDied, attack.Critical, isLighning, isChaining && !attack.DefenderDied, ability, delegate
			{
				if (defenderUV == null)
				{
					return;
				}
				sync.HandleOnVisualStepFinished();
			}, delegate(ParticlePivotInformationBundle particleInfo)
			{
				if (defenderUV == null)
				{
					return;
				}
				// Lightning hits always use the lightning effect. Other hits spawn a particle
				// named by the pivot bundle, and spawn nothing when no bundle is supplied.
				if (isLighning)
				{
					GeoFxTrigger.SpawnLightningHitFx(defenderUV.GetRootTransform(), null);
				}
				else
				{
					if (particleInfo != null)
					{
						new NormalParticle(particleInfo.particleName, this._timerController).Load(defenderUV.GetRootTransform(), false);
					}
				}
				AnimationCtrl controller = defenderUV.GetController<AnimationCtrl>();
				if (controller != null)
				{
					controller.ReceiveHit();
				}
				DebugLog.Info("defender:{0}, attacker:{1}", new object[]
				{
					defenderUV,
					attackerUV
				});
				// Stack size and residual HP come from the visual info captured at build time, so
				// the view shows the post-attack values at the moment of impact.
				defenderUV.UpdateStackSize(visualInfoCached.StackSize, visualInfoCached.ResidualHP);
				// Environment defenders get no portrait update. Their stack size and floating text
				// are still updated.
				if (!(attack.Defender is EnvironmentUnit))
				{
					this._battleHud.UpdateUnitPortrait(defenderUV, visualInfoCached.StackSize, visualInfoCached.GetDamageMeter(this._highestDamage));
				}
				BattleInfoText.Generators.AddAttackToQueue(attack, defenderUV.BITQueue);
				defenderUV.StartQueue();
				// Only one shake is played per hit, checked in priority order: critical, then any
				// Decimate part with a positive amount, then a kill. A critical kill therefore
				// uses the critical shake.
				if (attack.Critical)
				{
					CameraUtils.Shake("criticalHit", 0f);
				}
				else
				{
					if (attack.DamageParts.Any((DamagePart d) => d.Type == DamagePartType.Decimate && d.Amount > 0))
					{
						CameraUtils.Shake("classBonus", 0f);
					}
					else
					{
						if (attack.DefenderDied)
						{
							CameraUtils.Shake("unitKilled", 0f);
						}
					}
				}
				if (attack.Attacker.Owner is Human)
				{
					BattleInfoText.Generators.AddXPToQueue(xpAfter - xpBefore, attackerPortrait.BITQueue);
					attackerPortrait.StartQueue();
				}
				// If the defender's text queue is still playing, the sync is told later through
				// OnBITQueueFinished. That is an assignment, so it replaces any handler already
				// set. Otherwise the sync is told at once so it still receives this signal.
				if (!defenderUV.BITQueue.IsFinished())
				{
					defenderUV.BITQueue.OnBITQueueFinished = new System.Action(sync.HandleOnBITQueueFinished);
					return;
				}
				sync.HandleOnBITQueueFinished();
			}, this._timerController, animationId);
			// When an ability is named, its label is shown over the attacker as the step starts,
			// before any hit.
			attackVisualStep.OnExecuteStart = delegate
			{
				if (ability != AbilityTypes.None && attackerUV != null)
				{
					BattleInfoText.Generators.AddUsedAbilityToQueue(ability, attackerUV.BITQueue);
					attackerUV.StartQueue();
				}
			};
			return attackVisualStep;
		}
		/// <summary>
		/// Removes the body from the view first, then drops the unit from the delegate's lookup, so
		/// later GetUnitView calls for this unit no longer resolve to it.
		/// </summary>
		private void RemoveBodyFromBattleField(BaseUnit defender, UnitView defenderUV)
		{
			defenderUV.RemoveBodyFromBattlefield();
			this._unitsDelegate.RemoveUnit(defender);
		}
		/// <summary>
		/// Refreshes buff icons on every neighbouring tile that holds a BaseUnit with a view. It
		/// runs immediately when called, not as a queued step, so it reflects the logic state at
		/// call time.
		/// </summary>
		private void UpdateNeighbouringBuffs(ITile tile)
		{
			using (IEnumerator<ITile> enumerator = tile.Neighbors().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ITile t = enumerator.Current;
					BaseUnit baseUnit = t.GetContent(this._battleRunner.GetBoard()) as BaseUnit;
					if (baseUnit != null)
					{
						UnitView unitView = this._unitsDelegate.GetUnitView(baseUnit);
						if (unitView != null)
						{
							IUnitVisualInfo visualInfoForUnit = this._battleRunner.GetVisualInfoForUnit(baseUnit);
							this._battleHud.UpdateBuffs(unitView, visualInfoForUnit.Buffs);
						}
					}
				}
			}
		}
		/// <summary>
		/// Gives null for non-BaseUnit movers or units without a view. When showStoppers is false
		/// (pushbacks, lance dance), the hindered-movement text is suppressed.
		/// </summary>
		private MovementVisualStep moveStepFromEvent(UnitMovedEvent move, bool showStoppers = true)
		{
			if (!(move.Unit is BaseUnit))
			{
				return null;
			}
			BaseUnit bUnit = move.Unit as BaseUnit;
			UnitView unitView = this._unitsDelegate.GetUnitView(bUnit);
			if (unitView == null)
			{
				return null;
			}
			Queue<TileView> queue = new Queue<TileView>();
			DebugLog.Info("Queuing a Move from {0} to {1}", new object[]
			{
				move.Source,
				move.Destination
			});
			// The first path entry is skipped, so the queue holds only the tiles to move onto. A
			// path A, B, C queues B then C.
			foreach (ITile tile in move.Path.Skip(1))
			{
				DebugLog.Info("Move {0}", new object[]
				{
					tile
				});
				TileView tileView = this._tilesDelegate.GetTileView(tile);
				queue.Enqueue(tileView);
			}
			IUnitVisualInfo visualInfoForUnit = this._battleRunner.GetVisualInfoForUnit(bUnit);
			// For hindered units this block only logs the current tile and its terrain effects.
			// The on-screen hindered text is added later in OnExecuteFinish.
			if (visualInfoForUnit.IsHindered)
			{
				IEnumerable<TerrainEffect> terrainEffects = bUnit.CurrentTile.TerrainEffects(this._battleRunner.GetBoard());
				DebugLog.Info("bUnit.CurrentTile={0}, affectedTile = {1}", new object[]
				{
					bUnit.CurrentTile,
					bUnit.CurrentTile.AffectedTile(this._battleRunner.GetBoard())
				});
				foreach (TerrainEffect current in terrainEffects)
				{
					DebugLog.Info("effect={0}", new object[]
					{
						current
					});
				}
			}
			TileView lookAtTileView = this.findBestLookAtTileForUnit(move.Unit as BaseUnit);
			MovementVisualStep result = null;
			MovableUnit movableUnit = bUnit;
			CharacterParticlesPivots controller = unitView.GetController<CharacterParticlesPivots>();
			// The smooth-curve step is used when the view's pivot controller asks for smooth
			// curves or the unit flies. The flying flag is forwarded so that step can move
			// differently.
			bool useSmoothCurves = controller != null && controller.UseSmoothCurves;
			bool isFlying = movableUnit != null && bUnit.MovementType == MovementType.Flying;
			if (useSmoothCurves || isFlying)
			{
				result = new SmoothMovementVisualStep(this._battleHud, unitView, queue, visualInfoForUnit.Buffs, lookAtTileView, isFlying);
			}
			else
			{
				result = new MovementVisualStep(this._battleHud, unitView, queue, visualInfoForUnit.Buffs, lookAtTileView);
			}
			result.OnExecuteStart = delegate
			{
				unitView.BITQueue.SpeedupLastBatch();
			};
			// Hindered text is shown only for walking units and only when showStoppers is set.
			// Buff icons are then refreshed for same-owner units around both the destination and
			// the source. A tile next to both is refreshed twice.
			result.OnExecuteFinish = delegate
			{
				if (unitView == null)
				{
					return;
				}
				if (visualInfoForUnit.IsHindered && showStoppers && bUnit.MovementType == MovementType.Walking)
				{
					BattleInfoText.Generators.AddMovementHinderedToQueue(bUnit.CurrentTile, bUnit.CurrentTile.TerrainEffects(this._battleRunner.GetBoard()), unitView.BITQueue);
					unitView.StartQueue();
				}
				using (IEnumerator<ITile> enumerator = move.Destination.Neighbors().Concat(move.Source.Neighbors()).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ITile neighbour = enumerator.Current;
						BaseUnit baseUnit = neighbour.GetContent(this._battleRunner.GetBoard()) as BaseUnit;
						if (baseUnit != null && baseUnit.Owner == bUnit.Owner)
						{
							UnitView neighbourView = this._unitsDelegate.GetUnitView(baseUnit);
							if (neighbourView != null)
							{
								IUnitVisualInfo neighbourInfo = this._battleRunner.GetVisualInfoForUnit(baseUnit);
								this._battleHud.UpdateBuffs(neighbourView, neighbourInfo.Buffs);
							}
						}
					}
				}
			};
			return result;
		}
		public void Visit(UnitMovedEvent move)
		{
			MovementVisualStep movementVisualStep = this.moveStepFromEvent(move, true);
			if (movementVisualStep != null)
			{
				this.QueueVisualStep(movementVisualStep);
			}
			// Runs even when no movement step was built, so a crippled unit still gets its "moved
			// while crippled" step queued after the move.
			this.ShowIfMovedWhileCrippled(move.Unit as BaseUnit);
		}
		/// <summary>
		/// Effect events are queued as one parallel group. Explosions follow one by one. Nested
		/// events are then filtered to five types: buff changes, bonus multiplier changes, tree
		/// heals, tree corruptions and unit removals. Any other nested event type is ignored here.
		/// </summary>
		private void ApplyTurnChangedEffects(TurnChangedEvent turnChanged)
		{
			this.StartParallelizing();
			using (List<EffectEvent>.Enumerator enumerator = turnChanged.Effects.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					EffectEvent effect = enumerator.Current;
					effect.Accept(this);
				}
			}
			this.StopParallelizing();
			using (List<ExplodeEvent>.Enumerator enumerator2 = turnChanged.Explosions.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					ExplodeEvent explosion = enumerator2.Current;
					explosion.Accept(this);
				}
			}
			using (List<IGameStateEvent>.Enumerator enumerator3 = turnChanged.Events.Events.GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					IGameStateEvent stateEvent = enumerator3.Current;
					if (stateEvent is BuffChangedEvent)
					{
						this.Visit((BuffChangedEvent)stateEvent);
					}
					else
					{
						if (stateEvent is BonusPostMultiplierChangedEvent)
						{
							this.Visit((BonusPostMultiplierChangedEvent)stateEvent);
						}
						else
						{
							if (stateEvent is TreeHealedEvent)
							{
								this.Visit((TreeHealedEvent)stateEvent);
							}
							else
							{
								if (stateEvent is TreeCorruptedEvent)
								{
									this.Visit((TreeCorruptedEvent)stateEvent);
								}
								else
								{
									if (stateEvent is UnitRemovedEvent)
									{
										this.Visit((UnitRemovedEvent)stateEvent);
									}
								}
							}
						}
					}
				}
			}
		}
		public void Visit(TurnChangedEvent turnChanged)
		{
			// For the environment player, the end-turn and surrender buttons are hidden and
			// effects are queued first. After that, a short wait step is queued whose start
			// informs the UI state machine. The other branch queues its turn-start step before the
			// effects.
			if (turnChanged.Player == this._battleRunner.CurrentState().EnvironmentPlayer)
			{
				this._battleHud.EndTurnActionsLeftButton.gameObject.SetActive(false);
				this._battleHud.SurrenderButton.gameObject.SetActive(false);
				this.ApplyTurnChangedEffects(turnChanged);
				// Fired as soon as the event is visited. The step's OnExecuteStart may fire it
				// again if the player is Human.
				this.OnTurnChanged(turnChanged.Player);
				CoroutineWaitVisualStep coroutineWaitVisualStep = new CoroutineWaitVisualStep(0.05f);
				// Counted here and uncounted when the step starts, so
				// WaitUntilFinishedOrEndOfTurnFinished can tell that this turn start has been
				// reached.
				this._endOfTurnsEnqueued++;
				coroutineWaitVisualStep.OnExecuteStart = delegate
				{
					this._endOfTurnsEnqueued--;
					if (this.OnTurnChanged != null && turnChanged.Player is Human)
					{
						this.OnTurnChanged(turnChanged.Player);
					}
					this._uiStateMachine.TurnChanged(turnChanged.Player);
				};
				coroutineWaitVisualStep.OnExecuteFinish = delegate
				{
				};
				this.QueueVisualStep(coroutineWaitVisualStep);
				return;
			}
			// Normal player turn. NewTurn is recorded on the results at visit time, while the HUD
			// banner waits for the queued step.
			PlayerView playerView = this._unitsDelegate.GetPlayerView(turnChanged.Player);
			this._endOfTurnsEnqueued++;
			this._resultsInfo.NewTurn();
			// Non-Human turns hide the player controls and notify listeners immediately. Human
			// turns are notified only when the turn-start step executes, so input opens after
			// earlier animations have played.
			if (!(turnChanged.Player is Human))
			{
				this._battleHud.EndTurnActionsLeftButton.gameObject.SetActive(false);
				this._battleHud.SurrenderButton.gameObject.SetActive(false);
				if (this.OnTurnChanged != null)
				{
					this.OnTurnChanged(turnChanged.Player);
				}
			}
			CoroutineWaitVisualStep turnStartStep = new CoroutineWaitVisualStep(0.05f);
			// Runs when playback reaches this turn. It switches the HUD and the player view,
			// decrements the pending counter, notifies Human turns and the UI state machine, then
			// refreshes 3D buff icons.
			turnStartStep.OnExecuteStart = delegate
			{
				this._battleHud.ChangeTurn(playerView.Index, turnChanged.Player is Human);
				this._battleHud.StartChangeTurnAnimations(playerView.Index, turnChanged.Player is Human);
				playerView.StartTurn();
				this._endOfTurnsEnqueued--;
				if (this.OnTurnChanged != null && turnChanged.Player is Human)
				{
					this.OnTurnChanged(turnChanged.Player);
				}
				this._uiStateMachine.TurnChanged(turnChanged.Player);
				this._battleHud.Update3DBuffs();
			};
			turnStartStep.OnExecuteFinish = delegate
			{
			};
			this.QueueVisualStep(turnStartStep);
			// Effects are queued after the turn-start step, so damage-over-time and similar
			// effects play after the turn banner.
			this.ApplyTurnChangedEffects(turnChanged);
		}
		/// <summary>
		/// Winner and end reason are stored at visit time. A loot-removal step is queued only if
		/// any tile items still have views, and the end-battle step is told whether that happened.
		/// The UI state machine moves to the ended state immediately, before the queued steps play.
		/// </summary>
		public void Visit(GameEndedEvent gameEnded)
		{
			this._resultsInfo.SetWinner(gameEnded.Winner);
			this._resultsInfo.SetEndReason(gameEnded.Reason);
			IEnumerable<TileItemView> tileItemViews = this._unitsDelegate.GetTileItemViews();
			bool hasLoot = false;
			if (tileItemViews.Count<TileItemView>() > 0)
			{
				hasLoot = true;
				RemoveLootsVisualStep removeLootsVisualStep = new RemoveLootsVisualStep(tileItemViews, this._timerController);
				this.QueueVisualStep(removeLootsVisualStep);
			}
			EndBattleVisualStep endBattleVisualStep = new EndBattleVisualStep(this._battleEnd, this._resultsInfo, this._battleHud, this._timerController, this._tutorial, this._sounds, this._unitsDelegate, hasLoot);
			this.QueueVisualStep(endBattleVisualStep);
			this._uiStateMachine.GoToGameEnded();
		}
		private void SentEndPvEBattleCallback(string response)
		{
		}
		/// <summary>
		/// The collect animation is queued, but the item id, the wagon-turn mark and the tile
		/// item's removal from the delegate all happen at visit time. The step already holds the
		/// item's view.
		/// </summary>
		public void Visit(CollectItemEvent collect)
		{
			TileItemView tileItemView = this._unitsDelegate.GetTileItemView(collect.Item);
			UnitView unitView = this._unitsDelegate.GetUnitView(collect.Unit);
			this.QueueVisualStep(new CollectItemVisualStep(tileItemView, unitView));
			UnitResult unitResult = this._unitsDelegate.GetUnitResult(collect.Unit);
			unitResult.ItemIds.Add(collect.Item.ItemId);
			this._resultsInfo.MarkWagonTurn();
			this._unitsDelegate.RemoveTileItem(collect.Item);
		}
		public void Visit(SequenceEvent seq)
		{
		}
		/// <summary>
		/// Only the attack events inside the retribution are shown, each with animation 2 and the
		/// Retribution label. Other nested events are not visited.
		/// </summary>
		public void Visit(RetributionEvent retribution)
		{
			using (List<IGameStateEvent>.Enumerator enumerator = retribution.Events.Events.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IGameStateEvent current = enumerator.Current;
					if (current is UnitAttackedEvent)
					{
						UnitAttackedEvent attack = current as UnitAttackedEvent;
						AttackVisualStep visualStep = this.attackStepFromEvent(attack, 2, false, AbilityTypes.Retribution);
						this.QueueVisualStep(visualStep);
					}
				}
			}
		}
		/// <summary>
		/// Attacks play with animation 3 and the PushBack label. Moves are shown only for units
		/// still alive, and never with hindered text. Any other nested event is dispatched through
		/// the normal visitor.
		/// </summary>
		public void Visit(PushedBackEvent pb)
		{
			using (List<IGameStateEvent>.Enumerator enumerator = pb.Events.Events.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IGameStateEvent current = enumerator.Current;
					if (current is UnitAttackedEvent)
					{
						UnitAttackedEvent attack = current as UnitAttackedEvent;
						AttackVisualStep visualStep = this.attackStepFromEvent(attack, 3, false, AbilityTypes.PushBack);
						this.QueueVisualStep(visualStep);
					}
					else
					{
						if (current is UnitMovedEvent)
						{
							UnitMovedEvent unitMovedEvent = current as UnitMovedEvent;
							BaseUnit baseUnit = unitMovedEvent.Unit as BaseUnit;
							if (!baseUnit.DamageSystem.IsDead())
							{
								MovementVisualStep movementVisualStep = this.moveStepFromEvent(unitMovedEvent, false);
								if (movementVisualStep != null)
								{
									this.QueueVisualStep(movementVisualStep);
								}
							}
						}
						else
						{
							current.Accept(this);
						}
					}
					DebugLog.Info("pushbackEvent:{0}", new object[]
					{
						current
					});
				}
			}
		}
		/// <summary>
		/// The attacker's move does not wait for its animation to finish, so the defender's move
		/// follows right behind it. The attack is then played with animation 0.
		/// </summary>
		public void Visit(LanceDancedEvent ld)
		{
			MovementVisualStep attackerMoveStep = this.moveStepFromEvent(ld.AttackerMove, false);
			MovementVisualStep defenderMoveStep = this.moveStepFromEvent(ld.DefenderMove, false);
			attackerMoveStep.WaitForAnimationFinish = false;
			this.QueueVisualStep(attackerMoveStep);
			this.QueueVisualStep(defenderMoveStep);
			UnitAttackedEvent attack = ld.Attack;
			AttackVisualStep attackStep = this.attackStepFromEvent(attack, 0, false, AbilityTypes.LanceDance);
			this.QueueVisualStep(attackStep);
		}
		public void Visit(NovaEvent gameEvent)
		{
			this.EnqueueAoEEvent(AbilityTypes.Nova, gameEvent.Attacker, gameEvent.Events.Events, 3);
		}
		/// <summary>
		/// The UnitResult is fetched before the view check. On finish, the recorded stack size is
		/// updated to the current one, then the view and portrait are refreshed. The
		/// recovered-soldiers text is shown only when Hitpoints is above zero.
		/// </summary>
		public void Visit(HealEffectEvent gameEvent)
		{
			UnitView unitView = this._unitsDelegate.GetUnitView(gameEvent.Unit);
			UnitResult unit = this._unitsDelegate.GetUnitResult(gameEvent.Unit);
			if (unitView == null)
			{
				return;
			}
			IUnitVisualInfo visualInfoCached = this._battleRunner.GetVisualInfoForUnit(gameEvent.Unit);
			EffectHealVisualStep effectHealVisualStep = new EffectHealVisualStep(unitView, gameEvent.Hitpoints, gameEvent.Soldiers);
			effectHealVisualStep.OnExecuteFinish = delegate
			{
				if (unitView == null)
				{
					return;
				}
				unit.Statistics.StackSizeLeft = visualInfoCached.StackSize;
				unitView.UpdateStackSize(visualInfoCached.StackSize, visualInfoCached.ResidualHP);
				this._battleHud.UpdateUnitPortrait(unitView, visualInfoCached.StackSize, visualInfoCached.GetDamageMeter(this._highestDamage));
				if (gameEvent.Hitpoints > 0)
				{
					BattleInfoText.Generators.AddRecoveredUnits(gameEvent.Soldiers, unitView.BITQueue);
					unitView.StartQueue();
				}
			};
			this.QueueVisualStep(effectHealVisualStep);
		}
		/// <summary>
		/// The fire particle is attached immediately, not queued. It is stored on the tile under
		/// the same name that FireEffectDeactivatedEvent later removes.
		/// </summary>
		public void Visit(FireEffectActivatedEvent gameEvent)
		{
			NormalParticle particle = new NormalParticle("Env_Fire_01", null);
			TileView tileView = this._tilesDelegate.GetTileView(gameEvent.Tile);
			tileView.AddParticle("Env_Fire_01", particle);
		}
		/// <summary>
		/// At playback the particle is removed only when no FireEffect remains among the affected
		/// tile's terrain effects, so overlapping fires keep it visible. Any unit on the tile then
		/// gets its buff icons refreshed.
		/// </summary>
		public void Visit(FireEffectDeactivatedEvent gameEvent)
		{
			GenericVisualStep genericVisualStep = new GenericVisualStep();
			genericVisualStep.OnExecuteFinish = delegate
			{
				TileView tileView = this._tilesDelegate.GetTileView(gameEvent.Tile);
				if (gameEvent.Tile.AffectedTile(this._battleRunner.GetBoard()).TerrainEffects(this._battleRunner.GetBoard()).Where((TerrainEffect effect) => effect is FireEffect).Count<TerrainEffect>() == 0)
				{
					tileView.RemoveParticle("Env_Fire_01");
				}
				BaseUnit baseUnit = gameEvent.Tile.GetContent(this._battleRunner.GetBoard()) as BaseUnit;
				if (baseUnit != null)
				{
					UnitView unitView = this._unitsDelegate.GetUnitView(baseUnit);
					IUnitVisualInfo unitVisualInfo = this._battleRunner.GetVisualInfoQuery(baseUnit);
					if (unitView == null || unitVisualInfo == null)
					{
						return;
					}
					this._battleHud.UpdateBuffs(unitView, unitVisualInfo.Buffs);
				}
			};
			this.QueueVisualStep(genericVisualStep);
		}
		/// <summary>
		/// Works like an attack hit without an attacker animation. The unit view is looked up
		/// inside the callbacks, so it is resolved at playback time. Negative stack sizes are
		/// clamped to zero, so -3 is shown as 0.
		/// </summary>
		public void Visit(DamageReceivedEvent gameEvent)
		{
			IUnitVisualInfo visualInfoCached = this._battleRunner.GetVisualInfoForUnit(gameEvent.Defender);
			BITandDeathAnimationSynchonization sync = new BITandDeathAnimationSynchonization(delegate
			{
				if (gameEvent.DefenderDied)
				{
					UnitView unitView = this._unitsDelegate.GetUnitView(gameEvent.Defender);
					if (unitView != null)
					{
						this.RemoveBodyFromBattleField(gameEvent.Defender, unitView);
					}
				}
			});
			EffectDamageVisualStep visualStep = new EffectDamageVisualStep(this._unitsDelegate, gameEvent.Defender, gameEvent.Damage, gameEvent.DefenderDied, delegate
			{
				sync.HandleOnVisualStepFinished();
			}, delegate
			{
				UnitView unitView = this._unitsDelegate.GetUnitView(gameEvent.Defender);
				if (unitView == null)
				{
					return;
				}
				unitView.UpdateStackSize(Math.Max(0, visualInfoCached.StackSize), visualInfoCached.ResidualHP);
				if (!(gameEvent.Defender is EnvironmentUnit))
				{
					this._battleHud.UpdateUnitPortrait(unitView, Math.Max(0, visualInfoCached.StackSize), visualInfoCached.GetDamageMeter(this._highestDamage));
				}
				BattleInfoText.Generators.AddDamageToQueue(gameEvent, unitView.BITQueue);
				unitView.StartQueue();
				if (!unitView.BITQueue.IsFinished())
				{
					unitView.BITQueue.OnBITQueueFinished = new System.Action(sync.HandleOnBITQueueFinished);
					return;
				}
				sync.HandleOnBITQueueFinished();
			}, this._timerController);
			this.QueueVisualStep(visualStep);
		}
		public void Visit(RainOfFireEvent gameEvent)
		{
			// ToList evaluates the unit lookup now, while the burning units still sit on their
			// tiles. The tile sequence below stays lazy and is evaluated when the particle step
			// runs.
			IEnumerable<UnitView> enumerable = (from unitView in (from unit in (from fireEvent in gameEvent.FireEffects.OfType<FireEffectActivatedEvent>()
			select fireEvent.Tile.GetContent(this._battleRunner.GetBoard())).OfType<BaseUnit>()
			select this._unitsDelegate.GetUnitView(unit))
			where unitView != null
			select unitView).ToList<UnitView>();
			IEnumerable<TileView> tiles = from fireEvent in gameEvent.FireEffects.OfType<FireEffectActivatedEvent>()
			select this._tilesDelegate.GetTileView(fireEvent.Tile);
			AddBuffToUnitsVisualStep addBuffStep = new AddBuffToUnitsVisualStep(this._battleHud, enumerable, BuffTypes.Fire);
			ShowParticleOnTileVisualStep showParticleVstep = new ShowParticleOnTileVisualStep(tiles, "Env_Fire_01");
			UnitView attackerUV = this._unitsDelegate.GetUnitView(gameEvent.Attacker);
			ITile firstFireTile = gameEvent.FireEffects.OfType<FireEffectActivatedEvent>().FirstOrDefault<FireEffectActivatedEvent>().Tile;
			// The first burning tile is adjusted by the runner relative to the attacker's tile and
			// then used as the fake attack's target.
			firstFireTile = this._battleRunner.lookAtTile(gameEvent.Attacker.CurrentTile, firstFireTile);
			TileView firstFireTileView = this._tilesDelegate.GetTileView(firstFireTile);
			// The fake attack uses animation 3 with no ability label of its own. Its first
			// callback queues the RainOfFire label over the attacker, and its second shakes the
			// camera. Fire particles and the Fire buff icon are queued after it, in that order.
			FakeAttackVisualStep fakeAttackStep = new FakeAttackVisualStep(this._unitsDelegate.GetUnitView(gameEvent.Attacker), firstFireTileView, 3, false, false, AbilityTypes.None, delegate
			{
				BattleInfoText.Generators.AddUsedAbilityToQueue(AbilityTypes.RainOfFire, attackerUV.BITQueue);
				attackerUV.StartQueue();
			}, delegate(ParticlePivotInformationBundle particleInfo)
			{
				CameraUtils.Shake("rainOfFire", 0f);
			}, this._timerController);
			this.QueueVisualStep(fakeAttackStep);
			this.QueueVisualStep(showParticleVstep);
			this.QueueVisualStep(addBuffStep);
		}
		public void Visit(UnitAddedEvent gameEvent)
		{
			SpawnVisualStep step = new SpawnVisualStep(gameEvent, this._unitsDelegate);
			this.QueueVisualStep(step);
		}
		public void Visit(UnitRemovedEvent gameEvent)
		{
			// An environment unit with a RemoveAfterTurns passive that still has HP plays a die
			// step. Only after that step finishes is its body removed and its neighbours' buffs
			// refreshed.
			if (gameEvent.Unit is EnvironmentUnit && gameEvent.Unit.PassiveAbilities.Find((IPassiveAbility ab) => ab is RemoveAfterTurns) != null && gameEvent.Unit.HP > 0)
			{
				DebugLog.Warning("UnitRemovedEvent was called on Tree", new object[0]);
				UnitView unitView = this._unitsDelegate.GetUnitView(gameEvent.Unit);
				DieVisualStep visualStep = new DieVisualStep(unitView, gameEvent.Unit);
				visualStep.OnExecuteFinish = delegate
				{
					this.RemoveBodyFromBattleField(gameEvent.Unit, unitView);
					this.UpdateNeighbouringBuffs(gameEvent.Unit.CurrentTile);
				};
				this.QueueVisualStep(visualStep);
			}
			// Units with a magical aura refresh their neighbours' buffs immediately at visit time.
			// This can happen before earlier queued steps have played.
			if (gameEvent.Unit.PassiveAbilities.Find((IPassiveAbility ab) => ab is MagicalAuraAbility) != null)
			{
				this.UpdateNeighbouringBuffs(gameEvent.Unit.CurrentTile);
			}
		}
		public void Visit(ExplodeEvent gameEvent)
		{
			DebugLog.Info("ExplodeEvent fired: {0}", new object[]
			{
				gameEvent.Attacker.CurrentTile
			});
			UnitView attackerUV = this._unitsDelegate.GetUnitView(gameEvent.Attacker);
			// Explosions have no attacker animation. All attacked units are hurt together in one
			// parallel group.
			IEnumerable<UnitAttackedEvent> attacks = from e in gameEvent.Events.Events.Where((IGameStateEvent e) => e is UnitAttackedEvent)
			select e as UnitAttackedEvent;
			this.HurtEverybody(attackerUV, attacks, false, true);
		}
		public void Visit(MortarEvent gameEvent)
		{
			// While reloading, the charging text is shown only on even turn numbers. Odd turns
			// queue nothing.
			if (gameEvent.WaitsForReload)
			{
				if (this._battleRunner.CurrentState().CurrentTurn() % 2 == 0)
				{
					UnitView unitView = this._unitsDelegate.GetUnitView(gameEvent.Attacker);
					CoroutineWaitVisualStep coroutineWaitVisualStep = new CoroutineWaitVisualStep(0.05f);
					coroutineWaitVisualStep.OnExecuteStart = delegate
					{
						BattleInfoText.Generators.AddMortarCharging(unitView.BITQueue);
						unitView.StartQueue();
					};
					this.QueueVisualStep(coroutineWaitVisualStep);
				}
			}
			else
			{
				UnitView attackerView = this._unitsDelegate.GetUnitView(gameEvent.Attacker);
				TileView secondTileView = null;
				UnitAttackedEvent mainUnit = null;
				// Each hit gets a mortar step. With more than one hit, the first hit's tile
				// becomes the second tile for every later step, and its unit is hurt right after
				// the first shot. The later shots then play in one parallel group. Three hits
				// give: shot 1, hurt unit 1, then {shot 2, shot 3} together, then {hurt units 2
				// and 3} together.
				if (gameEvent.Hits.Count > 0)
				{
					for (int i = 0; i < gameEvent.Hits.Count; i++)
					{
						MortarEvent.MortarHit mortarHit = gameEvent.Hits[i];
						TileView tileView = this._tilesDelegate.GetTileView(mortarHit.Target);
						MortarAttackVisualStep visualStep = new MortarAttackVisualStep(attackerView, tileView, secondTileView);
						this.QueueVisualStep(visualStep);
						if (i == 0 && gameEvent.Hits.Count > 1)
						{
							secondTileView = tileView;
							if (mortarHit.HitUnit != null)
							{
								mainUnit = mortarHit.HitUnit;
								this.HurtUnit(attackerView, mainUnit, false);
							}
							this.StartParallelizing();
						}
					}
					if (gameEvent.Hits.Count > 1)
					{
						this.StopParallelizing();
					}
				}
				// The unit already hurt after the first shot is excluded here. With a single hit,
				// mainUnit stays null and that hit's unit is hurt here instead.
				this.HurtEverybody(attackerView, from hit in gameEvent.Hits
				where hit != null && hit.HitUnit != null && hit.HitUnit != mainUnit
				select hit.HitUnit, false, true);
			}
		}
		/// <summary>
		/// The first attack is labelled DualShot and the rest Volley. Animation ids count up from
		/// 2, so three shots use 2, 3 and 4.
		/// </summary>
		public void Visit(DualShotEvent gameEvent)
		{
			int animationId = 2;
			bool isFirstShot = true;
			using (List<IGameStateEvent>.Enumerator enumerator = gameEvent.Events.Events.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IGameStateEvent current = enumerator.Current;
					if (current is UnitAttackedEvent)
					{
						UnitAttackedEvent attack = current as UnitAttackedEvent;
						AbilityTypes ability = isFirstShot ? AbilityTypes.DualShot : AbilityTypes.Volley;
						isFirstShot = false;
						AttackVisualStep visualStep = this.attackStepFromEvent(attack, animationId, false, ability);
						this.QueueVisualStep(visualStep);
						animationId++;
					}
				}
			}
		}
		public void Visit(AttackedEmptyTileEvent gameEvent)
		{
		}
		/// <summary>
		/// parallelize is false when the caller already opened a group, as Slam does, so both of
		/// its lists join one group. The chaining flag is passed on only for defenders that
		/// survived.
		/// </summary>
		private void HurtEverybody(UnitView attackerUV, IEnumerable<UnitAttackedEvent> attacks, bool isChaining = false, bool parallelize = true)
		{
			if (parallelize)
			{
				this.StartParallelizing();
			}
			DebugLog.Info("HurtEveryBody<", new object[0]);
			foreach (UnitAttackedEvent current in attacks)
			{
				UnitAttackedEvent attack = current;
				DebugLog.Info("HurtUnit: {0}", new object[]
				{
					attack.Defender.CurrentTile
				});
				this.HurtUnit(attackerUV, attack, isChaining && !attack.DefenderDied);
			}
			DebugLog.Info(">HurtEveryBody", new object[0]);
			if (parallelize)
			{
				this.StopParallelizing();
			}
		}
		/// <summary>
		/// Builds a hit reaction without an attacker animation and without touching statistics.
		/// Gives null when the defender has no view. Dead-body removal goes through the same
		/// synchronization as in attackStepFromEvent.
		/// </summary>
		private GetHitVisualStep GetHurtUnitStep(UnitView attackerUV, UnitAttackedEvent attack, bool isChaining = false)
		{
			IUnitVisualInfo visualInfoCached = this._battleRunner.GetVisualInfoForUnit(attack.Defender);
			UnitView unitView = this._unitsDelegate.GetUnitView(attack.Defender);
			if (unitView != null)
			{
				BITandDeathAnimationSynchonization sync = new BITandDeathAnimationSynchonization(delegate
				{
					if (attack.DefenderDied)
					{
						this.RemoveBodyFromBattleField(attack.Defender, unitView);
					}
				});
				return new GetHitVisualStep(unitView, attackerUV, attack.CappedDamage, attack.DefenderDied, attack.Critical, attack.IsLightning, isChaining && !attack.DefenderDied, delegate
				{
					if (unitView == null)
					{
						return;
					}
					sync.HandleOnVisualStepFinished();
				}, delegate
				{
					if (unitView == null)
					{
						return;
					}
					unitView.UpdateStackSize(visualInfoCached.StackSize, visualInfoCached.ResidualHP);
					if (!(attack.Defender is EnvironmentUnit))
					{
						this._battleHud.UpdateUnitPortrait(unitView, visualInfoCached.StackSize, visualInfoCached.GetDamageMeter(this._highestDamage));
					}
					BattleInfoText.Generators.AddAttackToQueue(attack, unitView.BITQueue);
					unitView.StartQueue();
					if (!unitView.BITQueue.IsFinished())
					{
						unitView.BITQueue.OnBITQueueFinished = new System.Action(sync.HandleOnBITQueueFinished);
						return;
					}
					sync.HandleOnBITQueueFinished();
				}, this._timerController);
			}
			return null;
		}
		private void HurtUnit(UnitView attackerUV, UnitAttackedEvent attack, bool isChaining = false)
		{
			GetHitVisualStep getHitVisualStep = this.GetHurtUnitStep(attackerUV, attack, isChaining);
			if (getHitVisualStep != null)
			{
				this.QueueVisualStep(getHitVisualStep);
			}
		}
		/// <summary>
		/// Adds capped damage to the attacker's total. Kills are the defender's last recorded stack
		/// minus its current visual stack, which is then stored as the new last value. For example,
		/// 20 recorded and 14 now counts 6 kills and stores 14.
		/// </summary>
		private void CalculateAttackStatistics(UnitAttackedEvent attack)
		{
			IUnitVisualInfo visualInfoForUnit = this._battleRunner.GetVisualInfoForUnit(attack.Defender);
			UnitResult attackerResult = this._unitsDelegate.GetUnitResult(attack.Attacker);
			attackerResult.Statistics.TotalDamageDealt += attack.CappedDamage;
			UnitResult defenderResult = this._unitsDelegate.GetUnitResult(attack.Defender);
			int stackSizeLeft = defenderResult.Statistics.StackSizeLeft;
			int stackSize = visualInfoForUnit.StackSize;
			int unitsKilled = stackSizeLeft - stackSize;
			attackerResult.Statistics.TotalUnitsKilled += unitsKilled;
			defenderResult.Statistics.StackSizeLeft = visualInfoForUnit.StackSize;
			bool defenderDied = attack.DefenderDied;
			bool defenderIsEnvironment = attack.Defender is EnvironmentUnit;
			// A killing blow counts for any non-environment death. For environment units it counts
			// only when their Ally is not the attacker's owner. The cast is reached only when the
			// defender died and is an environment unit.
			if ((defenderDied && !defenderIsEnvironment) || (defenderDied && (attack.Defender as EnvironmentUnit).Ally != attack.Attacker.Owner))
			{
				attackerResult.Statistics.TotalKillingBlows++;
			}
		}
		/// <summary>
		/// Polls every half second while steps are running, and always waits at least once if the
		/// queue is running. If a turn start was pending on entry, it stops once every pending turn
		/// start has begun, even if later steps are still running.
		/// </summary>
		public IEnumerator WaitUntilFinishedOrEndOfTurnFinished()
		{
			bool wasRunning = this._endOfTurnsEnqueued > 0;
			DebugLog.Info("WaiUntilFinished:wasrunning={0}. EnDOfTurns:{1}", new object[]
			{
				wasRunning,
				this._endOfTurnsEnqueued
			});
			while (this._visualSteps.IsRunning)
			{
				yield return new WaitForSeconds(0.5f);
				if (wasRunning && this._endOfTurnsEnqueued <= 0)
				{
					break;
				}
			}
			yield break;
		}
		private void QueueVisualStep(VisualStep step)
		{
			this._visualSteps.AddStep(step);
		}
		/// <summary>
		/// Steps added until StopParallelizing are grouped to play together. Every call in this
		/// class is matched by a StopParallelizing in the same method.
		/// </summary>
		private void StartParallelizing()
		{
			this._visualSteps.StartParallelizing();
		}
		private void StopParallelizing()
		{
			this._visualSteps.StopParallelizing();
		}
		private void StartSequencing()
		{
			this._visualSteps.StartSequencing();
		}
		private void StopSequencing()
		{
			this._visualSteps.StopSequencing();
		}
		/// <summary>
		/// The crippling-shot effect is preloaded before the attack, which plays with animation 2.
		/// The carried buff event is then visited, queuing its icon and effect after the attack.
		/// </summary>
		public void Visit(CripplingShotEvent gameEvent)
		{
			GeoFxTrigger.PreloadCripplingShotHitFx();
			AttackVisualStep attackVisualStep = this.attackStepFromEvent(gameEvent.Attack, 2, false, AbilityTypes.CripplingShot);
			if (attackVisualStep != null)
			{
				this.QueueVisualStep(attackVisualStep);
			}
			this.Visit(gameEvent.Buff);
		}
		/// <summary>
		/// If the attacker has no view, the method returns before recording any statistics.
		/// Otherwise statistics for every attack are recorded first, so xpAfter minus xpBefore is
		/// the XP of the whole area attack. A fake attack toward the best look-at tile is queued,
		/// then all defenders are hurt in one parallel group.
		/// </summary>
		private void EnqueueAoEEvent(AbilityTypes abilityUsed, BaseUnit Attacker, List<IGameStateEvent> Events, int animationId)
		{
			UnitView attackerUV = this._unitsDelegate.GetUnitView(Attacker);
			if (attackerUV == null)
			{
				return;
			}
			RegimentCoreGamePortraitWidget attackerPortrait = this._unitsDelegate.GetUnitPortrait(Attacker);
			int xpBefore = this.CalculateCurrentUnitXP(Attacker);
			foreach (IGameStateEvent current in Events)
			{
				if (current is UnitAttackedEvent)
				{
					UnitAttackedEvent attack = current as UnitAttackedEvent;
					this.CalculateAttackStatistics(attack);
				}
			}
			int xpAfter = this.CalculateCurrentUnitXP(Attacker);
			TileView tile = this.findBestLookAtTileForUnit(Attacker);
			FakeAttackVisualStep fakeAttack = new FakeAttackVisualStep(attackerUV, tile, animationId, false, false, abilityUsed, delegate
			{
				BattleInfoText.Generators.AddUsedAbilityToQueue(abilityUsed, attackerUV.BITQueue);
				if (Attacker.Owner is Human)
				{
					BattleInfoText.Generators.AddXPToQueue(xpAfter - xpBefore, attackerPortrait.BITQueue);
					attackerPortrait.StartQueue();
				}
				attackerUV.StartQueue();
			}, delegate(ParticlePivotInformationBundle particleInfo)
			{
				// On impact, a particle is spawned on every attacked unit and the shake grows per
				// target. Three targets shake with the base plus three increments.
				float shakeAmount = 0f;
				foreach (IGameStateEvent current in Events)
				{
					UnitAttackedEvent unitAttackedEvent = current as UnitAttackedEvent;
					if (unitAttackedEvent != null)
					{
						UnitView unitView = this._unitsDelegate.GetUnitView(unitAttackedEvent.Defender);
						NormalParticle normalParticle = new NormalParticle(particleInfo.particleName, this._timerController);
						normalParticle.Load(unitView.GetRootTransform(), false);
						shakeAmount += CameraUtils.GetShakeValue("novaIncrement");
					}
				}
				CameraUtils.Shake("novaBase", shakeAmount);
			}, this._timerController);
			this.QueueVisualStep(fakeAttack);
			this.HurtEverybody(attackerUV, Events.OfType<UnitAttackedEvent>(), false, true);
		}
		public void Visit(FuriousWhirlwindEvent gameEvent)
		{
			this.EnqueueAoEEvent(AbilityTypes.FuriousWhirlwind, gameEvent.Attacker, gameEvent.Events.Events, 3);
		}
		public void ShowIfMovedWhileCrippled(BaseUnit unit)
		{
			// The Aggregate is true when any stat modifier is a MovementOverrideDebuff. The view
			// is looked up only when the step finishes.
			bool isCrippled = unit.StatModifiers.Aggregate(false, (bool val, IStatsModifier mod) => val || mod is MovementOverrideDebuff);
			if (isCrippled)
			{
				GenericVisualStep genericVisualStep = new GenericVisualStep();
				genericVisualStep.OnExecuteFinish = delegate
				{
					UnitView unitView = this._unitsDelegate.GetUnitView(unit);
					BattleInfoText.Generators.AddRuleToQueue("Debuff_Crippled_Moved", unitView.BITQueue);
					unitView.StartQueue();
				};
				this.QueueVisualStep(genericVisualStep);
			}
		}
		/// <summary>
		/// Nothing is queued if the unit is dead at visit time. At playback an added buff spawns
		/// the crippling effect and text, while a removed buff clears the unit's geo effects. The
		/// text queue is started and the buff icons refreshed in both cases.
		/// </summary>
		public void Visit(BuffChangedEvent gameEvent)
		{
			UnitView unitUV = this._unitsDelegate.GetUnitView(gameEvent.Unit);
			GenericVisualStep visualStep = new GenericVisualStep();
			visualStep.OnExecuteFinish = delegate
			{
				IUnitVisualInfo visualInfo = this._battleRunner.GetVisualInfoQuery(gameEvent.Unit);
				if (unitUV != null)
				{
					if (gameEvent.WasAdded)
					{
						GeoFxTrigger.SpawnCripplingShotHitFx(unitUV.GetRootTransform());
						BattleInfoText.Generators.AddRuleToQueue("Debuffed_Crippled", unitUV.BITQueue);
					}
					else
					{
						GeoFxTrigger.RemoveGeoFxs(unitUV.GetRootTransform());
					}
					unitUV.StartQueue();
					this._battleHud.UpdateBuffs(unitUV, visualInfo.Buffs);
				}
			};
			if (!gameEvent.Unit.DamageSystem.IsDead())
			{
				this.QueueVisualStep(visualStep);
			}
		}
		public void Visit(BonusPostMultiplierChangedEvent gameEvent)
		{
			GenericVisualStep visualStep = new GenericVisualStep();
			visualStep.OnExecuteFinish = delegate
			{
				UnitView unitView = this._unitsDelegate.GetUnitView(gameEvent.Unit);
				if (unitView != null)
				{
					GeoFxTrigger.RemoveGeoFxs(unitView.GetRootTransform());
				}
			};
			if (!gameEvent.Unit.DamageSystem.IsDead())
			{
				this.QueueVisualStep(visualStep);
			}
		}
		public void Visit(CounteredEvent gameEvent)
		{
			// Only the first attack event in the group is used. The counter-shock glow is shown
			// when the attacker has an unused CounterShock ability and hidden otherwise.
			UnitAttackedEvent attack = gameEvent.Events.Events.FirstOrDefault((IGameStateEvent ev) => ev is UnitAttackedEvent) as UnitAttackedEvent;
			CounterShockAbility counterShockAbility = attack.Attacker.PassiveAbilities.FirstOrDefault((IPassiveAbility ability) => ability is CounterShockAbility) as CounterShockAbility;
			bool hasCounterShockFX = counterShockAbility != null && !counterShockAbility.Used;
			System.Action counterAnim = delegate
			{
				UnitView unitView = this._unitsDelegate.GetUnitView(attack.Defender);
				if (unitView != null)
				{
					BattleInfoText.Generators.AddUsedAbilityToQueue(AbilityTypes.CounterShock, unitView.BITQueue);
					unitView.StartQueue();
					NormalParticle normalParticle = new NormalParticle(NamingConventions.Assets.ParticleName(NamingConventions.Assets.GenericParticleCounter, 1), this._timerController);
					normalParticle.Load(unitView.GetRootTransform(), false);
				}
				UnitView attackerView = this._unitsDelegate.GetUnitView(attack.Attacker);
				// The hit reaction is executed directly inside this callback instead of being
				// queued, so it plays at the moment the counter animation runs.
				GetHitVisualStep getHitVisualStep = this.GetHurtUnitStep(attackerView, attack, false);
				if (getHitVisualStep != null)
				{
					getHitVisualStep.Execute();
				}
				if (attackerView != null)
				{
					ParticleFXUnitController controller = attackerView.GetController<ParticleFXUnitController>();
					if (controller != null)
					{
						if (hasCounterShockFX)
						{
							controller.ShowParticleEffect(ParticleEffectType.CounterShockGlow, this._timerController, -1);
						}
						else
						{
							if (controller != null)
							{
								controller.HideParticleEffect(ParticleEffectType.CounterShockGlow);
							}
						}
					}
				}
			};
			// If the most recently queued step is an unfinished attack, the counter plays when
			// that attack hits its defender. Otherwise it waits for a generic step of its own at
			// the end of the queue.
			AttackVisualStep attackVisualStep = this._visualSteps.GetLatestEnqueuedStep() as AttackVisualStep;
			if (attackVisualStep != null && !attackVisualStep.Finished)
			{
				attackVisualStep.EnqueueOnDefenderGotHit(delegate(ParticlePivotInformationBundle particleInfo)
				{
					counterAnim();
				});
				return;
			}
			GenericVisualStep genericVisualStep = new GenericVisualStep();
			genericVisualStep.OnExecuteFinish = counterAnim;
			this.QueueVisualStep(genericVisualStep);
		}
		/// <summary>
		/// Events holds one list per lightning jump. Each attack in the first list becomes a full
		/// attack step with statistics. For later lists, the variable keeps the cast of the list's
		/// last entry, so a list is hurt in parallel only when its last entry is an attack, and the
		/// attacker view comes from that entry. Lists [[A1],[A2,A3]] give A1's full attack, then A2
		/// and A3 together.
		/// </summary>
		private void EnqueueChaingLightningEvent(ChainLightingEvent gameEvent, AbilityTypes originatingAbility = AbilityTypes.None)
		{
			UnitAttackedEvent unitAttackedEvent = null;
			for (int i = 0; i < gameEvent.Events.Count; i++)
			{
				List<IGameStateEvent> list = gameEvent.Events[i];
				for (int j = 0; j < list.Count; j++)
				{
					unitAttackedEvent = (list[j] as UnitAttackedEvent);
					if (unitAttackedEvent != null && i == 0)
					{
						this.ChainAttack(unitAttackedEvent, gameEvent.Events.Count > 0, 0, originatingAbility);
					}
				}
				if (unitAttackedEvent != null && i > 0)
				{
					UnitView attackerUV = this._unitsDelegate.GetUnitView(unitAttackedEvent.Attacker);
					IEnumerable<UnitAttackedEvent> attacks = from e in list
					where e is UnitAttackedEvent
					select e as UnitAttackedEvent;
					this.HurtEverybody(attackerUV, attacks, gameEvent.Events.Count > i, true);
				}
			}
		}
		public void Visit(ChainLightingEvent gameEvent)
		{
			this.EnqueueChaingLightningEvent(gameEvent, AbilityTypes.None);
		}
		/// <summary>
		/// With a lightning event the chain is shown under the MonsterSlayer label. Otherwise a
		/// single attack plays with animation 2.
		/// </summary>
		public void Visit(MonsterSlayerEvent gameEvent)
		{
			if (gameEvent.LightningEvent != null)
			{
				this.EnqueueChaingLightningEvent(gameEvent.LightningEvent, AbilityTypes.MonsterSlayer);
				return;
			}
			this.ChainAttack(gameEvent.Attack, false, 2, AbilityTypes.MonsterSlayer);
		}
		/// <summary>
		/// The attack, if any, plays with animation 5. A following step then refreshes buff icons
		/// on the attacker and the target once that attack is done.
		/// </summary>
		public void Visit(LockEvent gameEvent)
		{
			UnitAttackedEvent unitAttackedEvent = gameEvent.Events.Events.Find((IGameStateEvent ev) => ev is UnitAttackedEvent) as UnitAttackedEvent;
			if (unitAttackedEvent != null)
			{
				this.ChainAttack(unitAttackedEvent, false, 5, AbilityTypes.Lock);
			}
			GenericVisualStep genericVisualStep = new GenericVisualStep();
			genericVisualStep.OnExecuteFinish = delegate
			{
				if (gameEvent.Attacker != null)
				{
					this._battleHud.UpdateBuffs(this._unitsDelegate.GetUnitView(gameEvent.Attacker), this._battleRunner.GetVisualInfoQuery(gameEvent.Attacker).Buffs);
				}
				if (gameEvent.Target != null)
				{
					this._battleHud.UpdateBuffs(this._unitsDelegate.GetUnitView(gameEvent.Target), this._battleRunner.GetVisualInfoQuery(gameEvent.Target).Buffs);
				}
			};
			this.QueueVisualStep(genericVisualStep);
		}
		/// <summary>
		/// The cast animation and the tree's spawn play in one parallel group. Neighbour buffs are
		/// refreshed immediately at visit time.
		/// </summary>
		public void Visit(TreeOfHealingEvent gameEvent)
		{
			UnitView healerView = this._unitsDelegate.GetUnitView(gameEvent.Caster);
			TileView spawnTile = this._tilesDelegate.GetTileView(gameEvent.UnitAddedEvent.Tile);
			CastTreeOfHealVisualStep step = new CastTreeOfHealVisualStep(healerView, spawnTile);
			this.StartParallelizing();
			this.QueueVisualStep(step);
			this.Visit(gameEvent.UnitAddedEvent);
			this.StopParallelizing();
			this.UpdateNeighbouringBuffs(gameEvent.UnitAddedEvent.Tile);
		}
		/// <summary>
		/// Uses the same cast step as the healing tree. Only the event type differs.
		/// </summary>
		public void Visit(TreeOfCorruptionEvent gameEvent)
		{
			UnitView healerView = this._unitsDelegate.GetUnitView(gameEvent.Caster);
			TileView spawnTile = this._tilesDelegate.GetTileView(gameEvent.UnitAddedEvent.Tile);
			CastTreeOfHealVisualStep step = new CastTreeOfHealVisualStep(healerView, spawnTile);
			this.StartParallelizing();
			this.QueueVisualStep(step);
			this.Visit(gameEvent.UnitAddedEvent);
			this.StopParallelizing();
			this.UpdateNeighbouringBuffs(gameEvent.UnitAddedEvent.Tile);
		}
		/// <summary>
		/// The tree's heal animation and every heal it causes share one parallel group.
		/// </summary>
		public void Visit(TreeHealedEvent gameEvent)
		{
			this.StartParallelizing();
			GenericVisualStep genericVisualStep = new GenericVisualStep();
			genericVisualStep.OnExecuteFinish = delegate
			{
				UnitView unitView = this._unitsDelegate.GetUnitView(gameEvent.Healer);
				if (unitView != null)
				{
					TreeAnimationCtrl controller = unitView.GetController<TreeAnimationCtrl>();
					if (controller != null)
					{
						controller.Heal(delegate
						{
						});
					}
				}
			};
			this.QueueVisualStep(genericVisualStep);
			foreach (HealEffectEvent current in gameEvent.Heals)
			{
				this.Visit(current);
			}
			this.StopParallelizing();
		}
		/// <summary>
		/// The corrupter plays the same Heal animation, alongside all corruption damage in one
		/// parallel group. Any game-ended event carried inside is visited after that group, so the
		/// battle-end steps follow the damage.
		/// </summary>
		public void Visit(TreeCorruptedEvent gameEvent)
		{
			this.StartParallelizing();
			GenericVisualStep genericVisualStep = new GenericVisualStep();
			genericVisualStep.OnExecuteFinish = delegate
			{
				UnitView unitView = this._unitsDelegate.GetUnitView(gameEvent.Corrupter);
				if (unitView != null)
				{
					TreeAnimationCtrl controller = unitView.GetController<TreeAnimationCtrl>();
					if (controller != null)
					{
						controller.Heal(delegate
						{
						});
					}
				}
			};
			this.QueueVisualStep(genericVisualStep);
			foreach (DamageReceivedEvent current in gameEvent.Corruptions)
			{
				this.Visit(current);
			}
			this.StopParallelizing();
			foreach (IGameStateEvent stateEvent in gameEvent.Events.Events)
			{
				if (stateEvent is GameEndedEvent)
				{
					this.Visit((GameEndedEvent)stateEvent);
				}
			}
		}
		public void Visit(DevourEvent gameEvent)
		{
			if (gameEvent.AttackEvent != null)
			{
				this.ChainAttack(gameEvent.AttackEvent, false, 5, AbilityTypes.Devour);
			}
			// The heal is shown only when it restored hitpoints. The attack plays first with
			// animation 5.
			if (gameEvent.HealEvent != null && gameEvent.HealEvent.Hitpoints > 0)
			{
				this.Visit(gameEvent.HealEvent);
			}
		}
		public void Visit(DeviousStrikeEvent gameEvent)
		{
			if (gameEvent.Attack != null)
			{
				this.ChainAttack(gameEvent.Attack, false, 5, AbilityTypes.DeviousStrike);
			}
		}
		/// <summary>
		/// If the defender survives, the crippling-shot effect appears on it when the step after
		/// the attack begins.
		/// </summary>
		public void Visit(WeaknessEvent gameEvent)
		{
			if (gameEvent.Attack != null)
			{
				this.ChainAttack(gameEvent.Attack, false, 5, AbilityTypes.Weakness);
				if (!gameEvent.Attack.DefenderDied)
				{
					GenericVisualStep genericVisualStep = new GenericVisualStep();
					genericVisualStep.OnExecuteStart = delegate
					{
						UnitView unitView = this._unitsDelegate.GetUnitView(gameEvent.Attack.Defender);
						GeoFxTrigger.SpawnCripplingShotHitFx(unitView.GetRootTransform());
					};
					this.QueueVisualStep(genericVisualStep);
				}
			}
		}
		public void Visit(SlamEvent gameEvent)
		{
			// Attacks[0] is the main hit, played as a full attack with a 1.5 second timeout. The
			// remaining hits are split into those landing on the caster and those on others.
			if (gameEvent.Attacks != null)
			{
				AttackVisualStep attackVisualStep = this.attackStepFromEvent(gameEvent.Attacks[0], 0, false, AbilityTypes.Slam);
				if (attackVisualStep != null)
				{
					attackVisualStep.Timeout = 1.5f;
					this.QueueVisualStep(attackVisualStep);
				}
				List<UnitAttackedEvent> hitsOnOthers = new List<UnitAttackedEvent>();
				List<UnitAttackedEvent> hitsOnCaster = new List<UnitAttackedEvent>();
				for (int i = 1; i < gameEvent.Attacks.Count; i++)
				{
					UnitAttackedEvent unitAttackedEvent = gameEvent.Attacks[i];
					if (unitAttackedEvent.Defender == gameEvent.Caster)
					{
						hitsOnCaster.Add(unitAttackedEvent);
					}
					else
					{
						hitsOnOthers.Add(unitAttackedEvent);
					}
				}
				UnitView attackerUV = this._unitsDelegate.GetUnitView(gameEvent.Caster);
				UnitView defenderUV = this._unitsDelegate.GetUnitView(gameEvent.Attacks[0].Defender);
				// Both lists are hurt with their own parallelizing turned off, so they share this
				// one group. Hits on the caster use the first defender's view as their attacker.
				this.StartParallelizing();
				this.HurtEverybody(attackerUV, hitsOnOthers, false, false);
				this.HurtEverybody(defenderUV, hitsOnCaster, false, false);
				this.StopParallelizing();
			}
		}
		public void Visit(BloodFrenzyActivatedEvent gameEvent)
		{
			GenericVisualStep visualStep = new GenericVisualStep();
			// At playback the unit's buff icons are refreshed, the BloodFrenzy label is shown, and
			// the frenzy particle effect is started if the view has a particle controller.
			visualStep.OnExecuteFinish = delegate
			{
				UnitView unitView = this._unitsDelegate.GetUnitView(gameEvent.unit);
				if (unitView != null)
				{
					IUnitVisualInfo visualInfoForUnit = this._battleRunner.GetVisualInfoForUnit(gameEvent.unit);
					this._battleHud.UpdateBuffs(unitView, visualInfoForUnit.Buffs);
					BattleInfoText.Generators.AddUsedAbilityToQueue(AbilityTypes.BloodFrenzy, unitView.BITQueue);
					unitView.StartQueue();
					ParticleFXUnitController controller = unitView.GetController<ParticleFXUnitController>();
					if (controller != null)
					{
						controller.ShowParticleEffect(ParticleEffectType.BloodFrenzy, this._timerController, -1);
					}
				}
			};
			this.QueueVisualStep(visualStep);
		}
	}
}
