/*
 * Pairs a battle-logic SimpleRanged unit with its Unit3dView, the holder GameObject that positions
 * it, and attachments (base plate, stack-size label, prediction display) that are handed in after
 * construction through the Add methods. Attack, hit, move and removal requests go to the 3D view
 * together with completion callbacks, so callers continue their sequence from those callbacks.
 * Selection, moved and used flags for the current turn are kept here, and StartTurn clears them.
 * The BIT queue and the curve animator are created on first access and then reused.
 */
using System;
using System.Collections.Generic;
using BattleLogic;
using BattleLogic.Tiles;
using BattleExtension.Configuration;
using UnityEngine;
using BattleView;
using BattleInfoText;

namespace BattleExtension
{
    public class UnitView
    {
        /// <summary>
        /// Logic unit this view represents; X, Y, Owner and HasAction read from it, and Destroy
        /// sets it to null.
        /// </summary>
        BattleLogic.Units.SimpleRanged unit;
        /// <summary>
        /// Presentation data such as portrait, title and type; null for units built through the
        /// environment constructor, in which case each getter below returns its fallback.
        /// </summary>
        IUnitViewDefinition viewDef;

        Unit3dView view;
        UnitViewPrediction predictions;
        /// <summary>
        /// Root object moved by SetPosition and destroyed last in Destroy; the 3D view itself is
        /// reached through view.
        /// </summary>
        GameObject holder;
        BattleView.StackSize.UnitViewStackSize stackSize;
        UnitViewBasePlate baseplate;

        /// <summary>
        /// Per-turn flags set by MarkMoved and MarkUsed and cleared by StartTurn; nothing in this
        /// class checks them before an action.
        /// </summary>
        bool moved;
        bool used;
        BattleLogic.Abilities.IAbility currentAbility;

        /// <summary>
        /// Raised by Select and Deselect with the logic unit and the new state; each call is
        /// guarded by a null check, so having no subscriber is allowed.
        /// </summary>
        public System.Action<BattleLogic.Units.SimpleRanged, bool> OnSelectionChanged;

        /// <summary>
        /// Stored and returned unchanged through PendingMovementTile; this class never reads it
        /// itself.
        /// </summary>
        ITile pendingMovementTile;
        bool selected;

        BITQueue _bitQueue;

        CatmullRomCurveAnimator _curveAnimator;
        public CatmullRomCurveAnimator CurveAnimator
        {
            get
            {
                // Searches the view's children, inactive ones included; a null result is not
                // cached, so the lookup repeats on each access until a component is found.
                if (_curveAnimator == null) {
                    _curveAnimator = GetController<CatmullRomCurveAnimator>();
                }
                return _curveAnimator;
            }
        }

        public Unit3dView View3d { get { return view; } }

        public IAnimator Animator
        {
            get
            {
                // Null while there is no view, for example after Destroy.
                return view != null ? view.GetAnimator() : null;
            }
        }

        /// <summary>
        /// Environment objects get no unit view definition: null is passed on, so the portrait and
        /// title getters return null, GetUnitType returns Environment and GetUnitId returns an
        /// empty string.
        /// </summary>
        public UnitView(string id, BattleLogic.Units.SimpleRanged unit, Unit3dView view, IEnvironmentViewDefinition viewDef, GameObject holder)
            : this(id, unit, view, (IUnitViewDefinition)null, holder)
        {

        }

        /// <summary>
        /// The base plate, stack size and predictions are still unset after this constructor;
        /// Select, Deselect, MarkUsed, UpdateStackSize and the prediction methods use them without
        /// a null check, so the matching Add method must run first.
        /// </summary>
        public UnitView(string id, BattleLogic.Units.SimpleRanged unit, Unit3dView view, IUnitViewDefinition viewDef, GameObject holder)
        {
            this.unit = unit;
            this.view = view;
            this.viewDef = viewDef;
            this.holder = holder;

            selected = false;

            view.PlaySoundSelected();
        }

        public int X
        {
            get
            {
                // A missing unit or tile reads as 0, the same value as a real tile in column 0.
                if (unit == null)
                {
                    return 0;
                }

                if (unit.CurrentTile == null)
                {
                    return 0;
                }

                return unit.CurrentTile.X;
            }
        }

        public int Y
        {
            get
            {
                if (unit == null)
                {
                    return 0;
                }

                if (unit.CurrentTile == null)
                {
                    return 0;
                }

                return unit.CurrentTile.Y;
            }
        }

        public BattleLogic.BaseHeroPlayer Owner
        {
            get { return unit.Owner; }
        }

        public BITQueue BITQueue
        {
            get
            {
                // Created through BITSystem on first use and kept, so StartQueue and every other
                // caller share one queue per unit.
                if (_bitQueue == null)
                {
                    _bitQueue = BITSystem.CreateNewQueue();
                }
                return _bitQueue;
            }
        }

        public void StartQueue()
        {
            // Runs the queue anchored at the view's root transform, so a live view is needed.
            BITSystem.StartQueue(BITQueue, GetRootTransform());
        }

        /// <summary>
        /// Calls into the view and all three attachments before nulling them, so every Add method
        /// must have run; afterwards unit, view and holder are null and most members of this class
        /// can no longer be used.
        /// </summary>
        public void Destroy()
        {
            view.Destroy();
            baseplate.Destroy();
            baseplate = null;
            stackSize.Destroy();
            predictions.Destroy();
            stackSize = null;
            GameObject.Destroy(predictions);
            predictions = null;
            viewDef = null;
            unit = null;
            view = null;
            GameObject.Destroy(holder);
            holder = null;
        }

        public Transform GetRootTransform()
        {
            return view.GetRootTransform();
        }

        public Transform GetTransform()
        {
            return view != null ? view.GetTransform() : null;
        }

        public T GetController<T>() where T : Component
        {
            // Returns null when there is no view or no matching component among its children,
            // inactive ones included.
            if (view == null) return null;
            return view.GetTransform().gameObject.GetComponentInChildren<T>(true);
        }

        public void AddBasePlate(UnitViewBasePlate baseplate)
        {
            this.baseplate = baseplate;
        }

        public void AddStackSize(BattleView.StackSize.UnitViewStackSize stackSize)
        {
            this.stackSize = stackSize;
        }

        public void AddPredictions(UnitViewPrediction predictions)
        {
            this.predictions = predictions;
            // Init binds the display to the logic unit and Hide starts it hidden, so a new unit
            // shows nothing until DisplayPrediction is called.
            this.predictions.Init(unit);
            this.predictions.Hide();
        }


        public BattleLogic.Abilities.IAbility GetCurrentAbility()
        {
            return currentAbility;
        }

        public string GetPortrait()
        {
            return viewDef == null ? null : viewDef.Portrait;
        }

        public string GetPortraitFrameSprite()
        {
            return viewDef == null ? null : viewDef.PortraitFrame;
        }

        public string GetPortraitFrameRarity()
        {
            return viewDef == null ? null : viewDef.PortraitFrameRarity;
        }

        public Enumerations.UnitTypes GetUnitType()
        {
            // With no definition the type reads as Environment, matching the environment
            // constructor.
            return viewDef != null ? viewDef.Type : Enumerations.UnitTypes.Environment;
        }
        public Enumerations.SpecieTypes GetUnitSpecies()
        {
            return viewDef != null ? viewDef.Specie : Enumerations.SpecieTypes.Orc;
        }

        public string GetUnitId()
        {
            return viewDef != null ? viewDef.UnitId : string.Empty;
        }

        public void SetPosition(Vector3 position)
        {
            holder.transform.position = position;
            holder.transform.Translate(0f, 0f, 0f);
        }

        public void SetCurrentAbility(BattleLogic.Abilities.IAbility ability)
        {
            currentAbility = ability;
        }

        public void ShowDecimateIcon()
        {
            // The icon depends on the definition's type, so a unit without a definition never
            // shows it.
            if (viewDef == null)
            {
                return;
            }

            predictions.ShowDecimateIcon(viewDef.Type);
        }

        public void HideDecimateIcon()
        {
            predictions.HideDecimateIcon();
        }

        public void DisplayPrediction(BattleLogic.DamagePrediction prediction, PredictionTypes type)
        {
            predictions.ShowPredictionLabel(prediction, type);
        }

        public void HidePrediction()
        {
            predictions.HidePredictions();
        }

        /// <summary>
        /// Forwards to the 3D view with this view as the attacker; the view decides when
        /// finishAttack and defenderGotHit are invoked.
        /// </summary>
        public void StartAttacking(UnitView defender, System.Action finishAttack, System.Action<ParticlePivotInformationBundle> defenderGotHit, bool critical, bool isLightning, int animation, TileView lookAtTileView = null)
        {
            view.Attack(this, defender, finishAttack, defenderGotHit, critical, isLightning, animation, lookAtTileView);
        }

        public void CancelAttacking()
        {
            view.CancelAttack();
        }

        /// <summary>
        /// isChained defaults to false and is passed through unchanged.
        /// </summary>
        public void GetHit(UnitView attacker, bool died, System.Action finishBlocking, System.Action finishHit, bool isChained = false)
        {
            view.Hit(attacker, died, finishBlocking, finishHit, isChained);
        }

        /// <summary>
        /// Heal and damage effects both use the attacker-less Hit overload, so the view receives
        /// identical calls for the two.
        /// </summary>
        public void GetEffectHeal(bool died, System.Action finishBlocking, System.Action finishDamage)
        {
            view.Hit(died, finishBlocking, finishDamage);
        }

        public void GetEffectDamage(bool died, System.Action finishBlocking, System.Action finishDamage)
        {
            view.Hit(died, finishBlocking, finishDamage);
        }

        /// <summary>
        /// The tile queue is passed as is to the 3D view, which is responsible for calling
        /// finishMove.
        /// </summary>
        public void StartMoving(Queue<BattleView.TileView> path, System.Action finishMove, BattleView.TileView lookAt = null)
        {
            view.Move(path, finishMove, lookAt);
        }

        public void RemoveBodyFromBattlefield()
        {
            view.RemoveBodyFromBattlefield();
        }

        /// <summary>
        /// The flag is set before the event fires, so subscribers already see IsSelected return
        /// true.
        /// </summary>
        public void Select()
        {
            baseplate.Selected(true);
            view.PlaySoundSelected();
            selected = true;
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(unit, true);
            }
        }

        public void UpdateStackSize(int amount, int residualHP)
        {
            stackSize.UpdateStackSize(amount, residualHP);
        }

        /// <summary>
        /// Unlike Select, no sound is played.
        /// </summary>
        public void Deselect()
        {
            baseplate.Selected(false);
            selected = false;
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(unit, false);
            }
        }

        public bool IsSelected()
        {
            return selected;
        }

        public void MarkMoved()
        {
            moved = true;
        }

        /// <summary>
        /// Sets the base plate state to false; StartTurn sets it back to true.
        /// </summary>
        public void MarkUsed()
        {
            baseplate.SetState(false);

            used = true;
        }

        public bool HasMoved()
        {
            return moved;
        }

        public bool IsUsed()
        {
            return used;
        }

        /// <summary>
        /// Reads the logic unit's TurnFinished, not the moved and used flags kept here.
        /// </summary>
        public bool HasAction()
        {
            return !unit.TurnFinished;
        }

        /// <summary>
        /// Resets all three per-turn flags; unlike MarkUsed, it tolerates a missing base plate.
        /// </summary>
        public void StartTurn()
        {
            moved = false;
            used = false;
            selected = false;

            if (baseplate != null)
                baseplate.SetState(true);
        }

        public BattleLogic.Tiles.ITile PendingMovementTile
        {
            get { return pendingMovementTile; }
            set { pendingMovementTile = value; }
        }

        public string I18nTitle
        {
            get
            {
                string title = viewDef == null ? null : viewDef.I18nTitle;
                return title;
            }
        }
    }
}
