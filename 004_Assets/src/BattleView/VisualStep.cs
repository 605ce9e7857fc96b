/*
 * Defines timed, callback-driven steps that play battle events on unit views. Execute arms an
 * optional timeout, raises the start callback and runs the subclass's ExecuteInternal. The
 * subclass calls Finish when its animations report completion, and Finish runs once per execution,
 * raising the finish-execute and OnFinish callbacks. If the timeout fires first, TimedOut is set,
 * and subclasses check it in FinishExecute to send any callback the animation never reached.
 * SequentialVisualStep and ParallelVisualStep drive child steps through their OnFinish setters.
 */
using System;
using HeroLinq;
using System.Collections;
using System.Collections.Generic;
using BattleExtension.Enumerations;
using BattleLogic.Units;
using BattleView.StackSize;
using BattleExtension;
using UnityEngine;

namespace BattleView
{
    public abstract class VisualStep : IVisualStep
    {
        protected Action _onFinish;
        protected Action _onExecuteStart;
        protected Action _onExecuteFinish;
        private TimerController timer;
        /// <summary>
        /// Seconds before a step with a timer is forced to finish. It must be set before Execute,
        /// because it is read when the timeout is scheduled.
        /// </summary>
        public float Timeout = 5.0f;

        /// <summary>
        /// Without a timer, no timeout is scheduled, and the step finishes only when its own code
        /// calls Finish.
        /// </summary>
        protected VisualStep(TimerController timer = null)
        {
            this.timer = timer;
            TimedOut = false;
        }

        protected bool TimedOut { get; private set; }

        /// <summary>
        /// The timeout is scheduled before any subclass work. This way even a step whose
        /// ExecuteInternal never calls Finish is closed after Timeout seconds, which is 5 by
        /// default.
        /// </summary>
        public void Execute()
        {
            if (timer != null)
            {
                timer.ScheduleEvent(Timeout, FinishTimeout, 0, string.Empty);
            }

            BeginExecute();
            ExecuteInternal();
        }

        protected abstract void ExecuteInternal();

        /// <summary>
        /// These hooks are write-only, and a later assignment replaces an earlier one. A container
        /// that sets OnFinish on a child therefore takes over that child's finish notification.
        /// </summary>
        public Action OnFinish { set { _onFinish = value; } }
        public Action OnExecuteStart { set { _onExecuteStart = value; } }
        public Action OnExecuteFinish { set { _onExecuteFinish = value; } }

        public bool Finished { get; private set; }

        /// <summary>
        /// If the step already finished normally, the Finished guard turns this late timeout into a
        /// no-op apart from setting TimedOut.
        /// </summary>
        private void FinishTimeout()
        {
            TimedOut = true;
            Finish();
        }

        /// <summary>
        /// FinishExecute runs before _onFinish, so subclass callbacks and the finish-execute hook
        /// happen before the owner moves on. Finished is set only after _onFinish returns.
        /// </summary>
        protected void Finish()
        {
            if (!Finished)
            {
                FinishExecute();
                if (_onFinish != null)
                {
                    _onFinish();
                }
                Finished = true;
            }
        }

        /// <summary>
        /// Clearing Finished lets the same instance run again. SequentialVisualStep relies on this
        /// because it re-runs its own Execute for each child.
        /// </summary>
        private void BeginExecute()
        {
            Finished = false;
            if (_onExecuteStart != null)
            {
                _onExecuteStart();
            }
        }

        protected virtual void FinishExecute()
        {
            if (_onExecuteFinish != null)
            {
                _onExecuteFinish();
            }
        }

        /// <summary>
        /// Plays the death animation only when the unit died and its view has an AnimationCtrl.
        /// onFinished receives true after that animation ends, or false at once otherwise, so
        /// callers know whether a hit animation is still needed.
        /// </summary>
        protected void Die(UnitView unitView, bool died, Action<bool> onFinished)
        {
            var ctrl = unitView.GetController<AnimationCtrl>();
            if (ctrl != null && died)
            {
                ctrl.Die(() =>
                {
                    onFinished(true);
                });
            }
            else
            {
                onFinished(false);
            }
        }
    }

    public class SequentialVisualStep : VisualStep
    {
        /// <summary>
        /// The Queue constructor copies the given steps, so later changes to the source collection
        /// do not affect this sequence.
        /// </summary>
        private Queue<IVisualStep> _stepsQueue;
        
        public SequentialVisualStep(IEnumerable<IVisualStep> steps)
            : base()
        {
            _stepsQueue = new Queue<IVisualStep>(steps);
        }

        /// <summary>
        /// Each call starts one child, and the child's finish calls Execute again to dequeue the
        /// next. Example with steps A and B: Execute starts A, A's finish starts B, and B's finish
        /// finds the queue empty and calls Finish. With no steps, it finishes immediately.
        /// </summary>
        protected override void ExecuteInternal()
        {
            if (_stepsQueue.Count > 0)
            {
                IVisualStep next = _stepsQueue.Dequeue();
                next.OnFinish = OnStepFinished;
                next.Execute();
            }
            else
            {
                Finish();
            }
        }
        
        private void OnStepFinished()
        {
            Execute();
        }
    }

    public class ParallelVisualStep : VisualStep
    {
        IEnumerable<IVisualStep> _steps;
        /// <summary>
        /// Number of children that have not yet reported finishing in the current execution.
        /// </summary>
        int _activeSteps = 0;
        bool _finishedAlready = false;

        public ParallelVisualStep(IEnumerable<IVisualStep> steps)
            : base()
        {
            _steps = steps.ToList();
        }

        protected override void ExecuteInternal()
        {
            // The counter is set to the full count before any child starts, so a child that
            // finishes synchronously cannot drive it to zero early. Example with three children:
            // the finishes take it from 3 to 2, 1 and 0, and only the last one calls Finish.
            int totalSteps = _steps.Count();
            _activeSteps = totalSteps;

            foreach (var step in _steps)
            {
                step.OnFinish = OnStepFinished;
                step.Execute();
            }

            // With no children, no finish callback will ever arrive, so the step finishes here.
            if (totalSteps == 0)
            {
                Finish();
            }
        }

        private void OnStepFinished()
        {
            _activeSteps--;
            // Zero means every started child has reported. _finishedAlready is set at that point
            // and never reset.
            if (_activeSteps == 0 && !_finishedAlready)
            {
                _finishedAlready = true;
                Finish();
            }
        }
    }

    public class EffectDamageVisualStep : VisualStep
    {
        private UnitView _defender;
        private BaseUnit _defenderBase;
        private bool _crit;
        private bool _died;
        private Action _onDefenderGotHit;
        private Action _onFinishedAnimation;
        private IViewDataSourceDelegate _viewDelegate;

        /// <summary>
        /// These flags limit each outside callback to one call, whether it comes from the animation
        /// or from the timeout path.
        /// </summary>
        private bool sentFinished;
        private bool sentGotHit;

        /// <summary>
        /// The defender's view is not resolved here; it is looked up through the delegate only when
        /// the step runs.
        /// </summary>
        public EffectDamageVisualStep(
            IViewDataSourceDelegate viewDelegate, BaseUnit defender, int damage, bool died, 
            System.Action onFinishedAnimation, System.Action onDefenderGotHit, TimerController timer)
            : base(timer)
        {
            _viewDelegate = viewDelegate;
            _defenderBase = defender;
            _died = died;
            _onDefenderGotHit = onDefenderGotHit;
            _onFinishedAnimation = onFinishedAnimation;
        }

        /// <summary>
        /// After a timeout, sends whichever of the animation-finished and got-hit callbacks has not
        /// yet gone out. The sent flags prevent a second call if the animation reports later.
        /// </summary>
        protected override void FinishExecute()
        {
            base.FinishExecute();
            if (TimedOut)
            {
                HandleFinishedAnimation();
                HandleOnDefenderGotHit();
            }
        }

        private void HandleFinishedAnimation()
        {
            if (_onFinishedAnimation != null && !sentFinished)
            {
                _onFinishedAnimation();
                sentFinished = true;
            }
        }

        private void HandleOnDefenderGotHit()
        {
            if (_onDefenderGotHit != null && !sentGotHit)
            {
                _onDefenderGotHit();
                sentGotHit = true;
            }
        }

        /// <summary>
        /// A missing defender view ends the step with no callbacks. Otherwise the got-hit callback
        /// fires after the death check, and the effect-damage animation runs either way. That
        /// animation ends the step through Finish and reports its animation end through
        /// HandleFinishedAnimation.
        /// </summary>
        protected override void ExecuteInternal()
        {
            DebugLog.Info("Getting effect damage!!");
            _defender = _viewDelegate.GetUnitView(_defenderBase);
            if (_defender != null)
            {
                Die(_defender, _died, (bool obj) =>
                {
                    HandleOnDefenderGotHit();
                    
                    _defender.GetEffectDamage(_died, Finish, HandleFinishedAnimation);
                });
            }
            else
            {
                Finish();
            }
        }
    }

    public class CastTreeOfHealVisualStep : VisualStep
    {
        private UnitView _caster;
        private TileView _treeTile;

        public CastTreeOfHealVisualStep(UnitView caster, TileView treeTile)
            : base()
        {
            _caster = caster;
            _treeTile = treeTile;
        }

        /// <summary>
        /// Starts the attack animation with index 2, aimed at the tree tile, without waiting for
        /// it; the step finishes right away.
        /// </summary>
        protected override void ExecuteInternal()
        {
            DebugLog.Info("Casting that tree!!!");
            _caster.StartAttacking(null, () => { }, null, false, false, 2, _treeTile);
            Finish();
        }
    }

    public class EffectHealVisualStep : VisualStep
    {
        /// <summary>
        /// The constructor arguments are not stored; the step only logs and finishes.
        /// </summary>
        public EffectHealVisualStep(UnitView unit, int hpHealed, int soldiersHealed)
            : base()
        {
            
        }

        protected override void ExecuteInternal()
        {
            DebugLog.Info("Getting effect heal!!");
            Finish();
        }
    }

    public class FakeAttackVisualStep : VisualStep
    {
        protected UnitView _attacker;
        protected int _animation;
        protected bool _critical;
        private Action _onStartAttack;
        private Action<ParticlePivotInformationBundle> _onDefenderGotHit;
        private TileView _lookAtTileView;
        private AbilityTypes _ability;
        private bool _isLightning;

        private bool sentGotHit;

        /// <summary>
        /// Same as the full constructor, with no tile to look at.
        /// </summary>
        public FakeAttackVisualStep(UnitView attacker, int animation, bool critical, bool isLightning, AbilityTypes abilityUsed, Action onStartAttack, Action<ParticlePivotInformationBundle> onDefenderGotHit, TimerController timer)
            : this(attacker, null, animation, critical, isLightning, abilityUsed, onStartAttack, onDefenderGotHit, timer)
        {
        }

        public FakeAttackVisualStep(UnitView attacker, TileView lookAtTileView, int animation, bool critical,
            bool isLightning, AbilityTypes abilityUsed, Action onStartAttack, Action<ParticlePivotInformationBundle> onDefenderGotHit, TimerController timer)
            : base(timer)
        {
            _attacker = attacker;
            _animation = animation;
            _onStartAttack = onStartAttack;
            _critical = critical;
            _lookAtTileView = lookAtTileView;
            _onDefenderGotHit = onDefenderGotHit;
            _ability = abilityUsed;
            _isLightning = isLightning;
        }

        /// <summary>
        /// On timeout, the got-hit callback is sent with null particle information, so receivers
        /// must accept null.
        /// </summary>
        protected override void FinishExecute()
        {
            base.FinishExecute();

            if (TimedOut)
            {
                HandleOnDefenderGotHit(null);
            }
        }

        private void HandleOnDefenderGotHit(ParticlePivotInformationBundle pInfo)
        {
            if (_onDefenderGotHit != null && !sentGotHit)
            {
                _onDefenderGotHit(pInfo);
                sentGotHit = true;
            }
        }
        
        /// <summary>
        /// The start callback fires before the animation begins. The attacker is passed as its own
        /// target, and the step ends when the animation reports the hit, forwarding the particle
        /// information. The ability's effect is played by name alongside the animation. With no
        /// attacker, the step finishes without sending the got-hit callback.
        /// </summary>
        protected override void ExecuteInternal()
        {
            if (_onStartAttack != null)
            {
                _onStartAttack();
            }

            if (_attacker != null)
            {
                _attacker.StartAttacking(_attacker, () => { }, (ParticlePivotInformationBundle pInfo) =>
                {
                    HandleOnDefenderGotHit(pInfo);
                    Finish();
                }, _critical, _isLightning, _animation, _lookAtTileView);

                var triggerScript = _attacker.GetController<GeoFxTrigger>();
                if (triggerScript != null)
                {
                    triggerScript.PlayGeoFx(_ability.ToString());
                }
            }
            else
            {
                Finish();
            }
        }
    }

    public class AttackVisualStep : VisualStep
    {
        protected UnitView _attacker;
        protected UnitView _defender;
        protected int _damage;
        protected bool _crit;
        protected bool _died;
        protected Action<ParticlePivotInformationBundle> _onDefenderGotHit;
        protected Action _onFinishedAnimation;
        protected int _animation;
        protected bool _isLighning;
        protected bool _isChaining;
        protected AbilityTypes _ability;

        /// <summary>
        /// Count of outstanding completions; the step finishes when it reaches zero.
        /// </summary>
        private int pendingActions = 0;

        /// <summary>
        /// Extra receivers added through EnqueueOnDefenderGotHit. They are called after
        /// _onDefenderGotHit with the same particle information.
        /// </summary>
        private List<Action<ParticlePivotInformationBundle>> onDefenderGotHitCallbacks;

        private bool sentDefenterGotHit;
        private bool sentFinishedAnimation;
                
        public AttackVisualStep(UnitView attacker, UnitView defender, int damage, bool died, bool crit, bool isLighning, bool isChaining, AbilityTypes ability, Action onFinishedAnimation, Action<ParticlePivotInformationBundle> onDefenderGotHit,
                                TimerController timer, int animation = 0)
			: base(timer)
        {
            _attacker = attacker;
            _defender = defender;
            _damage = damage;
            _crit = crit;
            _died = died;
            _onDefenderGotHit = onDefenderGotHit;
            _onFinishedAnimation = onFinishedAnimation;
            _animation = animation;
            _isLighning = isLighning;
            _isChaining = isChaining;
            _ability = ability;

            onDefenderGotHitCallbacks = new List<Action<ParticlePivotInformationBundle>>();
        }

        /// <summary>
        /// Example: with both views present, ExecuteInternal sets the count to 2. FinishAttack
        /// takes it to 1, and the defender's hit or death completion takes it to 0, which calls
        /// Finish. If the timeout already finished the step, reaching zero later does nothing
        /// because Finish is guarded.
        /// </summary>
        private void FinishedAnAction()
        {
            pendingActions--;
            DebugLog.Info("FinishedAnAction. Pending={0}!", pendingActions);

            if (pendingActions == 0)
            {
                Finish();
                DebugLog.Info("FinishedAllActions!");
            }
        }

        public void EnqueueOnDefenderGotHit(Action<ParticlePivotInformationBundle> action)
        {
            onDefenderGotHitCallbacks.Add(action);
        }

        /// <summary>
        /// Sends the hit notification once per step, invoking the primary callback before any
        /// enqueued ones. info is null when the call comes from the timeout or the no-target path.
        /// </summary>
        private void CallOnDefenderGotHit(ParticlePivotInformationBundle info)
        {
            if (!sentDefenterGotHit)
            {
                sentDefenterGotHit = true;

                _onDefenderGotHit(info);
                foreach (var callbackAction in onDefenderGotHitCallbacks)
                {
                    callbackAction(info);
                }
            }
        }

        protected override void FinishExecute()
        {
            base.FinishExecute();

            // On timeout, the attacker's animation is cancelled and any outside callbacks not yet
            // sent are delivered, the got-hit one with null info.
            if (TimedOut)
            {
                if (_attacker != null)
                {
                    _attacker.CancelAttacking();
                }

                HandleFinishAnimation();
                CallOnDefenderGotHit(null);
            }
        }

        private void HandleFinishAnimation()
        {
            if (_onFinishedAnimation != null && !sentFinishedAnimation)
            {
                _onFinishedAnimation();
                sentFinishedAnimation = true;
            }
        }

		protected override void ExecuteInternal()
        {
            // Two completions are awaited: the end of the attack animation through FinishAttack,
            // and the end of the defender's reaction.
            pendingActions = 2;

            if (_attacker != null && _defender != null)
            {
                _attacker.StartAttacking(_defender, FinishAttack, (ParticlePivotInformationBundle particleInfo) =>
                {
                    // When the hit lands, the got-hit notification goes out first. The defender
                    // then either plays its death animation, which counts as its reaction
                    // finishing, or plays a get-hit animation that reports completion and
                    // animation end itself.
                    Die(_defender, _died, (bool animated) => 
                    {
                        CallOnDefenderGotHit(particleInfo);

                        if (animated)
                        {
                            FinishedAnAction();
                            HandleFinishAnimation();
                        }
                        else
                        {
                            _defender.GetHit(_attacker, _died, FinishedAnAction, HandleFinishAnimation, _isChaining);
                        }
                    });
                }, _crit, _isLighning, _animation, null);
            }
            else
            {
                // Without both views, only one completion is awaited, and it is supplied straight
                // after the callbacks, so the step ends synchronously.
                pendingActions = 1;
                CallOnDefenderGotHit(null);
                HandleFinishAnimation();
                FinishedAnAction();
            }
        }

        /// <summary>
        /// Runs when the attack animation ends. For Lock, the defender's "Lock" effect prefab is
        /// spawned at the defender root and parented to it, with zero local offset and unit scale.
        /// For other abilities, the attacker plays the effect named after the ability. Either way,
        /// one pending completion is consumed.
        /// </summary>
        private void FinishAttack()
        {
            if (_ability == AbilityTypes.Lock)
            {
                GeoFxTrigger geovFxTriggerScript = _defender.GetController<GeoFxTrigger>();
                if (geovFxTriggerScript != null)
                {
                    GameObject fxPrefab = geovFxTriggerScript.GetFx(_ability.ToString());
                    if (fxPrefab != null)
                    {
                        Transform transform = _defender.GetRootTransform();
                        GameObject particle = UnityEngine.Object.Instantiate(fxPrefab, transform.position, Quaternion.identity) as GameObject;
                        particle.transform.parent = transform;
                        particle.transform.localPosition = Vector3.zero;
                        particle.transform.localScale = Vector3.one;
                    }
                }
            }
            else
            {
                var triggerScript = _attacker.GetController<GeoFxTrigger>();
                if (triggerScript != null)
                {
                    triggerScript.PlayGeoFx(_ability.ToString());
                }
            }
            FinishedAnAction();
        }
    }

    public class GenericVisualStep : VisualStep
    {
        public GenericVisualStep()
            : base()
        {

        }

        /// <summary>
        /// Finishes at once and shows nothing when it is queued.
        /// </summary>
        protected override void ExecuteInternal()
        {
            Finish();
        }
    }

    public class MortarAttackVisualStep : VisualStep
    {
        private UnitView _attacker;
        private TileView _tileTo;
        private TileView _tileFrom;

        public MortarAttackVisualStep(UnitView attacker, TileView tileTo, TileView tileFrom = null)
            : base()
        {
            _attacker = attacker;
            _tileTo = tileTo;
            _tileFrom = tileFrom;
        }

        /// <summary>
        /// Without a source tile, the mortar fires at the target tile; with one, it fragments from
        /// the source tile to the target. Each path shakes the camera with its own preset and
        /// finishes on the impact callback. A missing MortarAnimationCtrl is logged, and the step
        /// finishes so the queue can move on.
        /// </summary>
        protected override void ExecuteInternal()
        {
            MortarAnimationCtrl ctrl = _attacker.GetController<MortarAnimationCtrl>();
            if (ctrl != null)
            {
                if (_tileFrom == null)
                {
                    ctrl.Fire(_tileTo.GetTransform(), () => 
                    {
                        CameraUtils.Shake("mortarExplodeMain", 0f);
                        Finish();
                    });
                }
                else
                {
                    ctrl.Fragment(_tileFrom.GetTransform(), _tileTo.GetTransform(), () =>
                    {
                        CameraUtils.Shake("mortarExplode", 0f);
                        Finish();
                    });
                }
            }
            else
            {
                DebugLog.Error("Could not find MortarAnimationCtrl script on {0}", _attacker.GetRootTransform().name);
                Finish();
            }
        }
    }

    public class GetHitVisualStep : VisualStep
    {
        private UnitView _defender;
        private UnitView _attacker;
        private bool _died;
        private bool _isLigthning;
        private Action _onDefenderGotHit;
        private Action _onAnimFinished;
        private bool _isChaining;

        private bool sentFinished;
        private bool sentGotHit;

        public GetHitVisualStep(
            UnitView defender, UnitView attacker, int damage, bool defenderDied, bool critical, bool isLigthning, bool isChaining,
            Action onAnimFinished, Action onDefenderGotHit, TimerController timer)
            : base(timer)
        {
            _defender = defender;
            _attacker = attacker;
            _died = defenderDied;
            _isLigthning = isLigthning;
            _onDefenderGotHit = onDefenderGotHit;
            _onAnimFinished = onAnimFinished;
            _isChaining = isChaining;
        }

        protected override void FinishExecute()
        {
            base.FinishExecute();
            if (TimedOut)
            {
                HandleFinishedAnimation();
                HandleOnDefenderGotHit();
            }
        }

        private void HandleFinishedAnimation()
        {
            if (_onAnimFinished != null && !sentFinished)
            {
                _onAnimFinished();
                sentFinished = true;
            }
        }

        private void HandleOnDefenderGotHit()
        {
            if (_onDefenderGotHit != null && !sentGotHit)
            {
                _onDefenderGotHit();
                sentGotHit = true;
            }
        }

        /// <summary>
        /// Unlike AttackVisualStep, this step sends the got-hit callback at the start, before any
        /// animation. For lightning hits, the hit effect is spawned on the defender first. If the
        /// death animation plays, the step ends when that animation ends; otherwise the get-hit
        /// animation ends it through Finish. With no defender, both callbacks are sent and the step
        /// finishes at once.
        /// </summary>
        protected override void ExecuteInternal()
        {
            if (_defender != null)
            {
                DebugLog.Info("GetHitStep({0},{1})", _defender.X, _defender.Y);
            }

            if (_defender != null)
            {
                HandleOnDefenderGotHit();

                if (_isLigthning)
                {
                    GeoFxTrigger.SpawnLightningHitFx(_defender.GetRootTransform(), null);
                }

                Die(_defender, _died, (bool hasAnimated) =>
                {
                    if (hasAnimated)
                    {
                        HandleFinishedAnimation();
                        Finish();
                    }
                    else
                    {
                        _defender.GetHit(_attacker, _died, Finish, HandleFinishedAnimation, _isChaining);
                    }
                });
            }
            else
            {
                HandleOnDefenderGotHit();
                HandleFinishedAnimation();
                Finish();
            }
        }
    }

    public class DieVisualStep : VisualStep
    {
        private UnitView unitView;
        private BaseUnit unit;

        public DieVisualStep(UnitView unit, BaseUnit bUnit)
            : base()
        {
            unitView = unit;
            this.unit = bUnit;
        }

        protected override void ExecuteInternal()
        {
            // Needs both the view and the logic unit. The step finishes whether or not a death
            // animation actually played.
            if(unitView != null && unit != null)
            {
                DebugLog.Info("Blaaaargh! I'm dying !!");
                Die(unitView, true, (bool didAnimate) =>
                {
                    Finish();
                });
            }
            else
            {
                Finish();
            }                        
        }
    }

    public class SpawnVisualStep : VisualStep
    {
        IViewDataSourceDelegate viewDelegate;
        BattleLogic.UnitAddedEvent addEvent;

        public SpawnVisualStep(BattleLogic.UnitAddedEvent unitAddedEvent, IViewDataSourceDelegate viewDelegate)
            : base()
        {
            addEvent = unitAddedEvent;
            this.viewDelegate = viewDelegate;
        }

        /// <summary>
        /// The view is created through the delegate from the event's context, owner, unit and tile.
        /// The step then waits for the spawn animation when the new view has an AnimationCtrl. A
        /// missing event or delegate finishes the step at once.
        /// </summary>
        protected override void ExecuteInternal()
        {
            if(addEvent != null && viewDelegate != null)
            { 
                DebugLog.Info("A Unit was Spawned!!");

                viewDelegate.CreateUnitView(addEvent.Context, addEvent.Unit.Owner, addEvent.Unit, addEvent.Tile, (UnitView unitView) =>
                {
                    AnimationCtrl ctrl = unitView.GetController<AnimationCtrl>();
                    if (ctrl != null)
                    {
                        ctrl.Spawn(() =>
                        {
                            Finish();
                        });
                    }
                    else
                    {
                        Finish();
                    }
                });
            }
            else
            {
                Finish();
            }
        }
    }

    public class RemoveLootsVisualStep : VisualStep
    {
        private IEnumerable<TileItemView> _tileItems;
        /// <summary>
        /// This timer is separate from the base timeout; the base is constructed without one.
        /// </summary>
        private TimerController _timer;

        public RemoveLootsVisualStep(IEnumerable<TileItemView> tileItems, TimerController timer)
            : base()
        {
            _tileItems = tileItems;
            _timer = timer;
        }

        /// <summary>
        /// Each loot item is marked failed and its info-text queue is started. The step then waits
        /// a fixed 2 seconds before finishing, even when the list is empty.
        /// </summary>
        protected override void ExecuteInternal()
        {
            foreach (var tileItem in _tileItems)
            {
                tileItem.Fail();
                BattleInfoText.Generators.AddLootFailed(tileItem.BITQueue);
                tileItem.StartQueue();
            }

            _timer.ScheduleEvent(2.0f, () => 
            {
                Finish();
            }, 0, string.Empty);
        }
    }
}
