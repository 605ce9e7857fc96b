/*
 * Chooses which idle animation a unit plays. Init starts the current animation at a random time
 * and sets the reset time to now. When that time has passed, GoIdle pushes it forward by the reset
 * duration. It then either switches to a random special idle, with a percentage chance, or picks a
 * random base variation. Only the base path schedules OnAnimationEndEvent through Invoke. That
 * call turns the special idle off and calls GoIdle again, so base idles keep cycling on their own.
 */
using System;
using UnityEngine;
using BattleExtension;

namespace BattleView
{
    public class NewIdleState : BaseUnitState
    {
        private float _randomBaseIdle;
        private float _randomSpecialIdle;
        private int _numBaseAnims;
        private int _numSpecialAnims;
        /// <summary>
        /// In seconds: used as a TimeSpan and as an Invoke delay.
        /// </summary>
        private int _idleResetDuration;
        /// <summary>
        /// A percentage. r.Next(0, 100) returns 0 to 99, so a value of 25 matches 25 of those 100
        /// values. Any value of 100 or more always matches, and 0 or less never does.
        /// </summary>
        private int _specialIdleChance;


        /// <summary>
        /// After the first pick, this holds the earliest time the next pick may happen, not the
        /// time of the last one.
        /// </summary>
        private DateTime _lastReset;

        public NewIdleState ()
        {
        }

        public override void Init(IAnimator animator, Action<AnimationEvents, string> onFinish, 
            Action<ParticleEvents, ParticlePivotInformationBundle> onParticle)
        {
            base.Init(animator, onFinish, onParticle);
            _lastReset = HeroTime.UtcNow;
            AnimationUtils.PlayCurrentAnimationAtRandomTime (_animator);
        }

        public void SetAnimationNumbers(int numBaseAnims, int numSpecialAnims, 
            int idleResetDuration, int specialIdleChance)
        {
            _numBaseAnims           = numBaseAnims;
            _numSpecialAnims        = numSpecialAnims;
            _idleResetDuration      = idleResetDuration;
            _specialIdleChance      = specialIdleChance;
        }

        public void GoIdle()
        {
            var differentAnimation = false;
            if(_lastReset < HeroTime.UtcNow)
            {
                _lastReset = HeroTime.UtcNow + TimeSpan.FromSeconds(_idleResetDuration);
                var r = new System.Random();
                if (_numSpecialAnims > 0) {
                    var rVal = r.Next (0, 100);
                    if (rVal < _specialIdleChance) {
                        ToggleSpecialIdle (true);
                        differentAnimation = true;
                        // An integer from 0 to _numSpecialAnims - 1, written to the animator as a
                        // float.
                        _randomSpecialIdle = r.Next (0, _numSpecialAnims);
                        UpdateSpecialIdleAnim ();
                    }
                }
                // With no base animations, the previous _randomBaseIdle, 0 at first, is sent
                // again.
                if (!differentAnimation && _numBaseAnims > 0) {
                    _randomBaseIdle = r.Next (0, _numBaseAnims);
                }

                if (!differentAnimation) {
                    UpdateBaseIdleAnim ();
                    // The extra 0.01 seconds makes the callback land just after the new
                    // _lastReset, so the GoIdle it triggers passes the time check. The method is
                    // found by its name string, so renaming OnAnimationEndEvent breaks this call
                    // silently.
                    Invoke ("OnAnimationEndEvent", _idleResetDuration + .01f);
                }
            }
        }
        private void UpdateBaseIdleAnim()
        {
            _animator.SetFloat ("Variation", _randomBaseIdle);
        }

        private void UpdateSpecialIdleAnim()
        {
            _animator.SetFloat ("Variation", _randomSpecialIdle);
        }

        private void ToggleSpecialIdle(bool enable)
        {
            _animator.SetBool ("SpecialIdle", enable);
        }

        public void OnAnimationEndEvent()
        {
            ToggleSpecialIdle (false);
            GoIdle(); 
        }
    }
}
