/*
 * Walks a unit along a queue of tiles. For each tile, the coroutine first turns toward it when
 * needed and waits for the turn. It then moves the parent transform there with a timed Lerp,
 * starting a blend of the Variation parameter to 0 halfway through each step. After the last tile,
 * it stops the walk flag, levels the pitch and roll, optionally faces a tile, and reports the
 * animation end. Durations come from SetAnimationNumbers divided by the speed-up factor of 6 that
 * Init sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleExtension;
using BattleLogic;

namespace BattleView
{
    public class NewMoveState : BaseUnitState
    {
        private float _turnSpeed;
        private float _moveSpeed;
        private Transform _rootTransform;
        /// <summary>
        /// Divides every duration. Init sets it to 6, so everything plays six times faster than the
        /// raw values.
        /// </summary>
        private float _animationSpeedUp;
        /// <summary>
        /// Milliseconds by which the last step overran its planned time. It is reset to 0 when a
        /// walk starts and after each turn.
        /// </summary>
        private int _overshotTime;

        public NewMoveState ()
        {
        }

        public override void Init(IAnimator animator, Action<AnimationEvents, string> onFinish, 
            Action<ParticleEvents, ParticlePivotInformationBundle> onParticle)
        {
            base.Init(animator, onFinish, onParticle);
            _animationSpeedUp = 6;
        }

        /// <summary>
        /// Must run before Move. A moveSpeed of 1.2 gives 1.2 × 1000 / 6 = 200 ms per tile, and a
        /// turnSpeed of 0.6 gives 0.1 for each turn.
        /// </summary>
        public void SetAnimationNumbers(float turnSpeed, float moveSpeed)
        {
            _turnSpeed = turnSpeed;
            _moveSpeed = moveSpeed;
        }            

        /// <summary>
        /// The queue is consumed with Dequeue, so the caller's queue is empty once the walk ends.
        /// </summary>
        public void Move(Queue<TileView> path, TileView lookAt = null)
        {
            StartCoroutine(MoveAndAnimate(path, lookAt));
        }

        private IEnumerator MoveAndAnimate(Queue<TileView> path, TileView lookAt = null)
        {
            TileView target = null;
            int steps = 0;
            _overshotTime = 0;
            ToggleMoveAnimation (true);
            // The parent transform is what moves, while turns apply to this transform, so the
            // state must sit on a child of the unit's root.
            _rootTransform = transform.parent;

            while (path.Count != 0) {
                steps++;
                target = path.Dequeue ();
                Vector3 targetPosition = target.Position ();

                // Only x and z are compared. The turn is awaited before walking, so the unit never
                // moves while still turning.
                if (targetPosition.x != transform.position.x
                    || targetPosition.z != transform.position.z) {
                    if (AnimationUtils.HasToRotate(transform, targetPosition, true)) {
                        yield return StartCoroutine (
                            AnimationUtils.RotateTransformOverTime (transform, targetPosition,
                                CalculateTurnSpeedMS (), true));
                        _overshotTime = 0;
                    }
                }

                // The animation index is always 0, so each step blends Variation toward 0.
                yield return StartCoroutine (WalkToTile (targetPosition, 0));
            }

            ToggleMoveAnimation (false);
            // Keeps only the yaw and removes any pitch or roll.
            yield return StartCoroutine(AnimationUtils.RotateTransformOverTime(transform, Quaternion.Euler(0, transform.localEulerAngles.y, 0), 0.1f));
            if(lookAt!=null)
                yield return StartCoroutine(AnimationUtils.RotateTransformOverTime(transform, lookAt.Position(), CalculateTurnSpeedMS() * 4f, true));
            _onFinish(AnimationEvents.OnAnimationEnd, string.Empty);
        }

        private void ToggleMoveAnimation( bool doMove )
        {
            _animator.SetBool("Walk", doMove);
        }

        private void SetTerrainTypeAnim(int animation)
        {
            StartCoroutine(InterpolateAnimation(_animator.GetFloat ("Variation"), animation));
        }

        /// <summary>
        /// Linear blend over duration milliseconds. With 200 ms per tile, the duration is 40 ms, so
        /// a blend from 1 to 0 is 0.5 at 20 ms. Once more than 40 ms have passed, it writes exactly
        /// 0 and stops.
        /// </summary>
        private IEnumerator InterpolateAnimation(float initialValue, float newValue)
        {
            var startTime = HeroTime.UtcNow;
            float duration = CalculateMoveTypeInterpolationSpeed();
            float currentValue = initialValue;
            float deltaValue = newValue - initialValue;

            while (currentValue != newValue)
            {
                float curTime = (float)(HeroTime.UtcNow - startTime).TotalMilliseconds / duration;
                if(curTime > 1.0f)
                {
                    _animator.SetFloat("Variation", newValue);
                    yield break;
                }
                currentValue = initialValue + (deltaValue)*curTime;
                _animator.SetFloat ("Variation", currentValue);
                yield return null;
            }
        }

        private IEnumerator WalkToTile(Vector3 targetPosition, int animation)
        {
            var startedWalking = HeroTime.UtcNow;
            Vector3 startPos = _rootTransform.localPosition;
            float moveDuration = CalculateMovementSpeedMS();
            float curTime = 0.0f;
            bool didChangeAnimation = false;

            // Vector3.Lerp clamps its factor to 1, so once curTime reaches 1 the position equals
            // the target and the loop ends without yielding again.
            while(_rootTransform.localPosition != targetPosition)
            {
                curTime = (float) (HeroTime.UtcNow - startedWalking).TotalMilliseconds / moveDuration;
                _rootTransform.localPosition = Vector3.Lerp(startPos, targetPosition, curTime);

                // The Variation blend starts once, when the step is halfway done.
                if (curTime > 0.5f && !didChangeAnimation) {
                    SetTerrainTypeAnim(animation);
                    didChangeAnimation = true;
                }

                if (curTime < 1.0f) {
                    yield return null;
                }
            }
            // A step of 200 ms that ends at curTime 1.1 records 20 ms. If the unit already stands
            // on the tile, the loop never runs, curTime stays 0, and the value becomes -200.
            _overshotTime = (int)((curTime - 1.0f) * moveDuration);
        }

        private float CalculateMovementSpeedMS()
        {
            return (_moveSpeed * 1000) / _animationSpeedUp;
        }

        private float CalculateMoveTypeInterpolationSpeed()
        {
            return CalculateMovementSpeedMS() * 0.2f;
        }

        private float CalculateTurnSpeedMS()
        { 
            return _turnSpeed / _animationSpeedUp;
        }
    }
}
