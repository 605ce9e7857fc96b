/*
 * Places a stack size display on a unit's pivot, adding the label and the
 * UnitViewStackSizeAnimator when they are missing, then hands every later stack change to that
 * animator, which counts the label to the new amount.
 */
using UnityEngine;

namespace BattleView.StackSize {
    // The number of men left in a unit, shown over it at its stack size pivot.
    public class UnitViewStackSize : MonoBehaviour {
        public UILabel AmountLabel;

        private UnitViewStackSizeAnimator _animator;

        public void Init(Transform pivot, int unitsLeft, int hp) {
            // Reparenting and then zeroing the local position puts the display exactly on the
            // pivot.
            transform.parent = pivot;
            transform.localPosition = Vector3.zero;
            if (AmountLabel == null) {
                AmountLabel = gameObject.AddComponent<UILabel>();
            }
            _animator = GetComponent<UnitViewStackSizeAnimator>();
            if (_animator == null) {
                _animator = gameObject.AddComponent<UnitViewStackSizeAnimator>();
            }
            _animator.Init(unitsLeft, hp, AmountLabel, AmountLabel.transform);
        }

        /// <summary>
        /// Requires Init first, since only Init sets _animator.
        /// </summary>
        public void UpdateStackSize(int amount, int residualHP) {
            _animator.UpdateStackSize(amount, residualHP);
        }

        public void Destroy() {
            Object.Destroy(gameObject);
        }
    }
}
