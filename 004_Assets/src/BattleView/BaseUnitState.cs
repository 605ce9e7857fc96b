/*
 * Base MonoBehaviour for a unit's animation states. Init stores the animator and two callbacks
 * that subclasses call: one reports animation events and one reports particle events. The rotation
 * helpers turn this transform toward a unit or a point through a coroutine lasting 0.2. The
 * particle helpers pass bundles to the particle callback, either one at a time or every bundle of
 * a configuration.
 */
using System;
using System.Collections;
using BattleExtension;
using UnityEngine;

namespace BattleView
{
    public abstract class BaseUnitState : MonoBehaviour
    {
        protected Action<AnimationEvents, string> _onFinish;
        protected Action<ParticleEvents, ParticlePivotInformationBundle> _onParticle;
        protected IAnimator _animator;

        /// <summary>
        /// Must run before any subclass touches _animator or the callbacks, because they stay null
        /// until then.
        /// </summary>
        public virtual void  Init(IAnimator animator, Action<AnimationEvents, string> onFinish, 
            Action<ParticleEvents, ParticlePivotInformationBundle> onParticle)
        {
            _animator = animator;
            _onFinish = onFinish;
            _onParticle = onParticle;
        }

        protected virtual void RotateToTarget(BattleExtension.UnitView target)
        {
            // A null target, or a target without a transform, leaves the rotation unchanged
            // instead of throwing.
            if (target != null) {
                Transform targetTransform = target.GetTransform();
                if (targetTransform != null) {
                    RotateToTarget(targetTransform.position);
                }
            }
        }

        protected virtual void RotateToTarget(Vector3 targetPos)
        {
            // Starts the turn as a coroutine and returns at once. Callers that must wait for the
            // turn yield on the coroutine themselves, as the move state does.
            StartCoroutine(AnimationUtils.RotateTransformOverTime(transform, targetPos, 0.2f, true));
        }

        protected void DispatchParticles(ParticleEvents particleEvent, ParticlePivotConfiguration particlePivotConfig)
        {
            // A configuration with a null bundle array dispatches nothing.
            if (particlePivotConfig._ParticleInfoBundles != null) {
                foreach (ParticlePivotInformationBundle particleInfoBundle in particlePivotConfig._ParticleInfoBundles) {
                    DispatchParticles(particleEvent, particleInfoBundle);
                }
            }
        }

        protected void DispatchParticles(ParticleEvents particleEvent, ParticlePivotInformationBundle particleInfoBundle)
        {
            // With no particle callback given to Init, dispatching does nothing.
            if (_onParticle != null) {
                _onParticle(particleEvent, particleInfoBundle);
            }
        }
    }
}
