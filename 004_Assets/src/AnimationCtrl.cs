/*
 * Base class for a unit's animation controller: subclasses must handle hits and death, and the
 * default Spawn logs, then calls onFinish straight away.
 */
using System;
using UnityEngine;

public abstract class AnimationCtrl : MonoBehaviour {

    public abstract void ReceiveHit();
  
    public abstract void Die(Action onDeath);

    public virtual void Spawn(Action onFinish) {
        DebugLog.Info("Unit {0} AnimationCtrl does not have a Spawn() implemented", gameObject.name);

        if (onFinish != null) {
            onFinish();
        }
    }
}
