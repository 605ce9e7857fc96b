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

        public virtual void  Init(IAnimator animator, Action<AnimationEvents, string> onFinish, 
            Action<ParticleEvents, ParticlePivotInformationBundle> onParticle)
        {
            _animator = animator;
            _onFinish = onFinish;
            _onParticle = onParticle;
        }

        protected virtual void RotateToTarget(BattleExtension.UnitView target)
        {
            if (target != null) {
                Transform targetTransform = target.GetTransform();
                if (targetTransform != null) {
                    RotateToTarget(targetTransform.position);
                }
            }
        }

        protected virtual void RotateToTarget(Vector3 targetPos)
        {
            Quaternion targetRotation = GetLookRotation(transform.position, targetPos);
            StartCoroutine(RotateTransformOverTime(transform, targetRotation, 0.2f));
        }

        private Quaternion GetLookRotation(Vector3 currentPosition, Vector3 lookAtPosition, bool ignoreLookAtY = true)
        {
            if (ignoreLookAtY) {
                lookAtPosition.y = currentPosition.y;
            }
            return Quaternion.LookRotation(lookAtPosition - currentPosition);
        }

        private IEnumerator RotateTransformOverTime(Transform transform, Quaternion targetRotation, float totalRotationDuration)
        {
            var startRotation = transform.rotation;
            var startedTurning = HeroTime.UtcNow;

            var millisecsDuration = totalRotationDuration * 1000f;

            while (transform.rotation != targetRotation)
            {
                var curTime = (float) (HeroTime.UtcNow - startedTurning).TotalMilliseconds / millisecsDuration;

                if (curTime > 1.0f)
                {
                    transform.rotation = targetRotation;
                    break;
                }

                transform.rotation = Quaternion.Lerp(startRotation, targetRotation, curTime);
                yield return null;
            }
        }

        protected void DispatchParticles(ParticleEvents particleEvent, ParticlePivotConfiguration particlePivotConfig)
        {
            if (particlePivotConfig._ParticleInfoBundles != null) {
                foreach (ParticlePivotInformationBundle particleInfoBundle in particlePivotConfig._ParticleInfoBundles) {
                    DispatchParticles(particleEvent, particleInfoBundle);
                }
            }
        }

        protected void DispatchParticles(ParticleEvents particleEvent, ParticlePivotInformationBundle particleInfoBundle)
        {
            if (_onParticle != null) {
                _onParticle(particleEvent, particleInfoBundle);
            }
        }
    }
}
