/*
 * Animator surface with the same member names and defaults as Unity's Animator, such as
 * applyRootMotion, layer -1 and normalizedTime of negative infinity in Play. Callers can therefore
 * drive animations without holding a Unity Animator directly. IsValid adds a check that Unity's
 * Animator does not have.
 */
using UnityEngine;

namespace BattleView {
    public interface IAnimator {

        bool IsValid { get; }

        /// <summary>
        /// Checks for an animator parameter by the name passed as hit.
        /// </summary>
        bool HasParameter(string hit);

        bool applyRootMotion { get; set; }
        RuntimeAnimatorController runtimeAnimatorController {get; set;}

        AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex);
        /// <summary>
        /// A state can be played by hash or by name.
        /// </summary>
        void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity);
        void Play(string stateName);

        void SetFloat(string name, float value);
        float GetFloat(string name);

        void SetBool(string name, bool value);
        bool GetBool(string name);

        /// <summary>
        /// Triggers can be set by id or by name.
        /// </summary>
        void SetTrigger(int id);
        void SetTrigger(string name);
    }
}
