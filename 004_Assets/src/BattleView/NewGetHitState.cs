/*
 * Plays a unit's hit or death reaction and runs two caller callbacks when it ends: a hit callback
 * and a blocking callback. ReceiveHit stores both callbacks and sets the Hit or Die animator flag.
 * OnHitAnimationEndEvent later clears the flags, calls the hit callback, and then runs the
 * blocking callback once through OnBlockAnimationEndEvent. If the animator is invalid or lacks a
 * parameter, the callbacks run after a tiny delay, or at once. For chained hits, the stored
 * callbacks are cleared and both run from a fixed 0.5-second wait instead of from the animation
 * events.
 */
using System;
using System.Collections;
using UnityEngine;
using BattleExtension;

namespace BattleView
{
    public class NewGetHitState : BaseUnitState
    {
        /// <summary>
        /// Seconds a chained hit waits before running its callbacks.
        /// </summary>
        private const float CHAIN_WAIT = .5f;

        private ParticlePivotConfiguration deathParticle;
        /// <summary>
        /// FinishAllAfterDelayCoroutine waits half of this value: 0.01 becomes 0.005 seconds.
        /// </summary>
        static private float autoFinishDelay = .01f;

        Action finishHit;
        Action finishWait;

        /// <summary>
        /// Makes the blocking callback run at most once per activation. It is reset to false only
        /// when the Hit or Die flag is switched on.
        /// </summary>
        bool finished;

        bool died;

        public NewGetHitState ()
        {
        }

        public void SetDeathParticle(GameObject particleConfig)
        {
            deathParticle = particleConfig.GetComponent<ParticlePivotConfiguration>();
        }

        /// <summary>
        /// When isChained is true, the stored fields are nulled so the animation events call
        /// nothing. ChainWait then receives finishBlocking as its first argument, so after 0.5
        /// seconds the blocking callback runs first and the hit callback second.
        /// </summary>
        public void ReceiveHit(BattleExtension.UnitView attacker, bool died, Action finishBlocking, Action finishHit, bool isChained)
        {
            if (isChained) {
                this.finishHit = null;
                finishWait = null;
                StartCoroutine(ChainWait(finishBlocking, finishHit));
            } else {
                this.finishHit = finishHit;
                this.finishWait = finishBlocking;
            }

            this.died = died;

            // For a non-chained hit, both callbacks run synchronously here. For a chained hit, the
            // fields are null, so only the pending ChainWait will call them.
            if( ! _animator.IsValid )
            {
                // Artist forgot to add animations? No problem. Call finish events to rescue during runtime.
                if (this.finishHit != null) {
                    this.finishHit();
                }
                if (finishWait != null) {
                    finishWait();
                }
                return;
            }

            GetHitAndAnimate(attacker);
        }

        IEnumerator ChainWait(Action finishHit, Action finishWait)
        {
            yield return new WaitForSeconds(CHAIN_WAIT);

            if (finishHit != null) {
                finishHit();
            }

            if (finishWait != null) {
                finishWait();
            }
        }

        IEnumerator FinishAllAfterDelayCoroutine(float delay)
        {
            // Halves the delay it is given, so the real wait is delay / 2.
            yield return new WaitForSeconds(delay / 2f);
            if (finishHit != null) {
                finishHit();
            }
            if (finishWait != null) {
                finishWait();
            }
        }

        void FinishAllAfterDelay(float delay)
        {
            // Unity cannot start a coroutine on an inactive GameObject, so in that case the
            // callbacks run synchronously instead.
            if(gameObject.activeInHierarchy)
            {
                StartCoroutine(FinishAllAfterDelayCoroutine(delay));
            }
            else
            {
                if (finishHit != null) {
                    finishHit();
                }
                if (finishWait != null) {
                    finishWait();
                }
            }
        }

        /// <summary>
        /// This overload never rotates and never chains. An invalid animator here takes the delayed
        /// route, where the other overload calls the callbacks immediately.
        /// </summary>
        public void ReceiveHit( bool died, Action finishBlocking, Action finishHit )
        {
            this.finishHit = finishHit;
            this.finishWait = finishBlocking;

            if( ! _animator.IsValid )
            {
                // Artist forgot to add animations? No problem. Call finish events to rescue during runtime.
                FinishAllAfterDelay(autoFinishDelay);
                return;
            }

            if(died)
            {
                ToggleDieAnimation(true);
            }
            else
            {
                ToggleGetHitAnimation( true );
            }
        }

        private void ToggleGetHitAnimation( bool active )
        {
            // Without a Hit parameter, switching on finishes through the short delay, and
            // switching off simply returns.
            if( ! _animator.HasParameter( "Hit" ) )
            {
                if (active) {
                    FinishAllAfterDelay(autoFinishDelay);
                }
                return;
            }

            if (active) {
                // Re-arms the guard so the upcoming end event can call the blocking callback.
                finished = false;
            }
            _animator.SetBool( "Hit", active);
        }

        private void ToggleDieAnimation( bool active )
        {
            // Same fallback as for Hit, using the Die parameter.
            if( ! _animator.HasParameter( "Die" ) )
            {
                if (active) {
                    FinishAllAfterDelay(autoFinishDelay);
                }
                return;
            }

            if (active) {
                finished = false;
            }
            _animator.SetBool( "Die", active);
        }

        private void GetHitAndAnimate(BattleExtension.UnitView attacker)
        {
            if (attacker != null) {
                // The attacker's X and Y map to world x and z. An attacker at X=3, Y=5 standing
                // over a unit at (3, 0, 5) causes no turn.
                Vector3 attackerPos = new Vector3(attacker.X, 0, attacker.Y);
                if (attackerPos.x != transform.position.x
                    || attackerPos.z != transform.position.z) {
                    RotateToTarget(attacker);
                }
            }
            if(died)
            {
                ToggleDieAnimation(true);
            }
            else
            {
                ToggleGetHitAnimation( true );
            }
        }

        public void ShowDeathParticle()
        {
            if(deathParticle != null)
            {
                DispatchParticles(ParticleEvents.StartParticle, deathParticle);
            }
            else if(this != null && gameObject != null){
                DebugLog.Warning("For {0} is no death particle defined in the get hit animation", NGUITools.GetHierarchy(gameObject));
            }
            else{
                DebugLog.Warning("There is no death particle defined in the get hit animation and the gameObject was destroyed");
            }
        }
            

        /// <summary>
        /// The finished guard does not cover the hit callback, so a repeated end event calls it
        /// again. The blocking callback still runs only once.
        /// </summary>
        public void OnHitAnimationEndEvent()
        {
            ToggleDieAnimation(false);
            ToggleGetHitAnimation( false );

            if( finishHit != null )
            {
                finishHit();
            }

            DebugLog.Info("OnHitAnimationEndEvent()!");

            OnBlockAnimationEndEvent();
        }

        public void OnHitShoutAnimationEvent()
        {
        }

        /// <summary>
        /// Can also be triggered on its own. Only the first call after the Hit or Die flag is
        /// switched on runs the blocking callback.
        /// </summary>
        public void OnBlockAnimationEndEvent()
        {
            if( finishWait != null && !finished )
            {
                finished = true;
                finishWait();
            }
        }
            

        public void OnDieShoutAnimationEvent()
        {
        }
    }
}
