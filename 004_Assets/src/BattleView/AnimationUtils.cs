/*
 * Rotation and animation helpers for battle view objects. A look rotation is built from the
 * direction toward a point, optionally flattened to the object's own height.
 * RotateTransformOverTime is a coroutine that lerps each frame from the starting rotation toward
 * the target, timed by HeroTime.UtcNow, and snaps to the target once the duration has passed.
 */
using System.Collections;
using UnityEngine;

namespace BattleView
{
    public static class AnimationUtils
    {
        public static bool HasToRotate(Transform transform, Vector3 lookAtPosition, bool ignoreLookAtY)
        {
            // Quaternions are compared exactly, so any small difference counts as needing a turn.
            return transform.rotation != GetLookRotation(transform.position, lookAtPosition, ignoreLookAtY);
        }

        public static IEnumerator RotateTransformOverTime(Transform transform, Vector3 lookAtPosition, float totalRotationDuration, bool ignoreLookAtY)
        {
            return RotateTransformOverTime(transform, GetLookRotation(transform.position, lookAtPosition, ignoreLookAtY), totalRotationDuration);
        }

        public static IEnumerator RotateTransformOverTime(Transform transform, Quaternion targetRotation, float totalRotationDuration)
        {
            var startRotation = transform.rotation;
            var startedTurning = HeroTime.UtcNow;

            var millisecsDuration = totalRotationDuration * 1000f;

            while (transform.rotation != targetRotation)
            {
                // This is the fraction of the duration that has elapsed: 0.25 s into a 0.5 s turn
                // gives 0.5, which is halfway between the start and the target.
                var curTime = (float) (HeroTime.UtcNow - startedTurning).TotalMilliseconds / millisecsDuration;

                if (curTime > 1.0f)
                {
                    transform.rotation = targetRotation;
                    break;
                }

                transform.rotation = Quaternion.Lerp(startRotation, targetRotation, curTime);
                // Waits one frame. The loop also ends early if the lerp lands exactly on the
                // target.
                yield return null;
            }
        }

        public static void PlayCurrentAnimationAtRandomTime(IAnimator animator)
        {
            var state = animator.GetCurrentAnimatorStateInfo(0);
            // Restarts the layer 0 state at a random normalized time, so copies of the same
            // animation start out of step.
            animator.Play(state.fullPathHash, 0, Random.Range(0f, 1f));
        }

        private static Quaternion GetLookRotation(Vector3 currentPosition, Vector3 lookAtPosition, bool ignoreLookAtY)
        {
            if (ignoreLookAtY) {
                // Keeps the look direction horizontal, so the object turns only around its
                // vertical axis.
                lookAtPosition.y = currentPosition.y;
            }
            return Quaternion.LookRotation(lookAtPosition - currentPosition);
        }
    }
}
