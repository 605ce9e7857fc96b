/*
 * Each Update advances a clock capped at the later of the two curves' last keys. It reads the
 * value curve to place the shown number between the two amounts, and scales the transform by the
 * scale curve. IsFinished reports when the clock reaches that cap. UnitViewStackSizeAnimator
 * creates one of these per stack change and drops it once it has finished.
 */
using System;
using UnityEngine;

namespace BattleView.StackSize {
    // Counts a label from one amount to another along a value curve, pulsing its scale along a scale curve
    // (both curves over the same time, their last key ending the animation).
    public class AmountLabelAnimator {
        private readonly UILabel _label;
        private readonly AnimationCurve _valueCurve;
        private readonly AnimationCurve _scaleCurve;
        private readonly Transform _transform;
        private readonly int _from;
        private readonly int _to;
        private readonly float _duration;
        private float _time;

        public AmountLabelAnimator(UILabel label, AnimationCurve valueCurve, AnimationCurve scaleCurve, Transform transform, int from, int to) {
            _label = label;
            _valueCurve = valueCurve;
            _scaleCurve = scaleCurve;
            _transform = transform;
            _from = from;
            _to = to;
            // A null curve or one without keys counts as 0 seconds; when both curves are like
            // that, the duration is 0 and the first Update finishes.
            _duration = Math.Max(LastKeyTime(valueCurve), LastKeyTime(scaleCurve));
            _label.text = from.ToString();
        }

        public void Update(float deltaTime) {
            _time = Math.Min(_time + deltaTime, _duration);
            float progress = _duration > 0f ? _valueCurve.Evaluate(_time) : 1f;
            // With progress 0.5 from 10 to 4, this shows 10 + (-6 × 0.5) = 7.
            _label.text = ((int)Math.Round(_from + (_to - _from) * progress)).ToString();
            if (_scaleCurve != null && _transform != null) {
                _transform.localScale = Vector3.one * _scaleCurve.Evaluate(_time);
            }
        }

        public bool IsFinished() {
            return _time >= _duration;
        }

        private static float LastKeyTime(AnimationCurve curve) {
            return curve == null || curve.keys.Length == 0 ? 0f : curve.keys[curve.keys.Length - 1].time;
        }
    }
}
