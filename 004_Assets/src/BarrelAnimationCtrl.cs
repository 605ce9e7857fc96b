/*
 * Animates an exploding barrel. Awake shows the intact model and hides the death animation and
 * particles. Die stores the callback and calls Explode. Explode swaps the model for the detached
 * death animation, starts the fade, enables particles and the boom effect, and calls back after
 * DieAfter seconds.
 */
using System;
using System.Collections;
using UnityEngine;

public class BarrelAnimationCtrl : AnimationCtrl {
    public float DieAfter = 0.5f;

    public FxParticles BoomFx;

    public GameObject Visual;
    public Animation AnimCtrl;

    public AnimationInfo DieAnim;
    public FadeAnimator Fade;

    public GameObject[] Particles;

    private Action _onDeath;

    protected void Awake() {
        Visual.SetActive(true);
        AnimCtrl.gameObject.SetActive(false);

        ToggleParticles(false);
    }

    public override void Die(Action onDeath) {
        _onDeath = onDeath;
        Explode();
    }

    public override void ReceiveHit() {
    }

    public void Explode() {
        CameraUtils.Shake("barrelExplode", 0f);

        Visual.SetActive(false);
        if (AnimCtrl != null) {
            AnimCtrl.gameObject.SetActive(true);
            // Unparenting keeps the death animation playing on its own, since destroying this
            // object would otherwise destroy it as a child.
            AnimCtrl.transform.parent = null;

            var animlen = AnimCtrl.Play(DieAnim, () => { Destroy(AnimCtrl.gameObject); });
            // With a 2 s clip and DieAfter 0.5, this passes 0.5 and 1.5.
            Fade.Fade(DieAfter, animlen - DieAfter);
        }

        ToggleParticles(true);
        if (BoomFx != null)
            BoomFx.Spawn(transform.position, this.transform);

        // The callback timing depends only on DieAfter, not on the clip length.
        StartCoroutine(InvokeOnDeath(DieAfter));
    }

    private IEnumerator InvokeOnDeath(float dieAfter) {
        yield return new WaitForSeconds(dieAfter);

        if (_onDeath != null) {
            _onDeath();
        }
    }

    private void ToggleParticles(bool isActive) {
        // Null entries are skipped.
        for (int i = 0; i < Particles.Length; i++) {
            if (Particles[i] != null) {
                Particles[i].gameObject.SetActive(isActive);
            }
        }
    }
}
