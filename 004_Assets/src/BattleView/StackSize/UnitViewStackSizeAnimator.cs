/*
 * Keeps the shown stack size and, on each change, replaces any running count with a new
 * AmountLabelAnimator from the old size to the new one; Unity's per-frame Update advances that
 * animator and drops it when it has finished.
 */
using UnityEngine;

namespace BattleView.StackSize {
    // Animates a stack size label when the stack size changes.
    public class UnitViewStackSizeAnimator : MonoBehaviour {
        /// <summary>
        /// Both default curves last 0.5 seconds: the value eases from 0 to 1 with flat tangents,
        /// while the scale stays at 1.
        /// </summary>
        public AnimationCurve ValueCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(0.5f, 1f, 0f, 0f));
        public AnimationCurve ScaleCurve = new AnimationCurve(new Keyframe(0f, 1f, 0f, 0f), new Keyframe(0.5f, 1f, 0f, 0f));

        private UILabel _label;
        private Transform _labelTransform;
        private int _stackSize;
        private int _residualHP;
        private AmountLabelAnimator _animator;

        public void Init(int stackSize, int residualHP, UILabel label, Transform labelTransform) {
            _stackSize = stackSize;
            _residualHP = residualHP;
            _label = label;
            _labelTransform = labelTransform;
            _label.text = stackSize.ToString();
        }

        public void UpdateStackSize(int newStackSize, int residualHP) {
            // Counts from the stored size, not from the label's current text, so a change that
            // arrives mid-count restarts from the previous target.
            _animator = new AmountLabelAnimator(_label, ValueCurve, ScaleCurve, _labelTransform, _stackSize, newStackSize);
            _stackSize = newStackSize;
            _residualHP = residualHP;
        }

        void Update() {
            if (_animator != null) {
                _animator.Update(Time.deltaTime);
                if (_animator.IsFinished()) {
                    _animator = null;
                }
            }
        }
    }
}
