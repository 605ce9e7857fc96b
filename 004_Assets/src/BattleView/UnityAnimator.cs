/*
 * Wraps a Unity Animator behind IAnimator. Apart from IsValid, every member forwards directly to
 * the wrapped component without checks. IsValid, which requires the component to exist and be
 * initialized, is the only guard.
 */
using UnityEngine;

namespace BattleView {
    // The IAnimator of a model: its Animator component.
    public class UnityAnimator : IAnimator {

        private readonly Animator _animator;

        public UnityAnimator(Animator animator) {
            _animator = animator;
        }

        public bool IsValid {
            // Unity's overloaded == treats a destroyed Animator as null, so this also turns false
            // once the component is destroyed.
            get { return _animator != null && _animator.isInitialized; }
        }

        public bool HasParameter(string hit) {
            // Scans all controller parameters on each call, comparing names exactly and
            // case-sensitively, so the cost grows with the number of parameters.
            foreach (AnimatorControllerParameter parameter in _animator.parameters) {
                if (parameter.name == hit) {
                    return true;
                }
            }
            return false;
        }

        public bool applyRootMotion {
            get { return _animator.applyRootMotion; }
            set { _animator.applyRootMotion = value; }
        }

        public RuntimeAnimatorController runtimeAnimatorController {
            get { return _animator.runtimeAnimatorController; }
            set { _animator.runtimeAnimatorController = value; }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            return _animator.GetCurrentAnimatorStateInfo(layerIndex);
        }

        /// <summary>
        /// The defaults match those of Animator.Play, so leaving them out behaves the same as
        /// calling Unity directly.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) {
            _animator.Play(stateNameHash, layer, normalizedTime);
        }

        public void Play(string stateName) {
            _animator.Play(stateName);
        }

        public void SetFloat(string name, float value) {
            _animator.SetFloat(name, value);
        }

        public float GetFloat(string name) {
            return _animator.GetFloat(name);
        }

        public void SetBool(string name, bool value) {
            _animator.SetBool(name, value);
        }

        public bool GetBool(string name) {
            return _animator.GetBool(name);
        }

        public void SetTrigger(int id) {
            _animator.SetTrigger(id);
        }

        public void SetTrigger(string name) {
            _animator.SetTrigger(name);
        }
    }
}
