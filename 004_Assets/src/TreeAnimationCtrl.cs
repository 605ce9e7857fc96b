/*
 * Animates the tree unit. Spawn turns the model around, plays the grow clip and then idles. Hits
 * are ignored once dying. Die plays the death clip on the detached model and dissolves it when the
 * clip ends, then destroys it; onDeath fires after DieAfter seconds. Heal plays its clip and
 * attaches a spores effect to the model.
 */
using System;
using System.Collections;
using UnityEngine;

public class TreeAnimationCtrl : AnimationCtrl {
    private const string DISOLVE_PROPERTY = "_DisolveAmount";
    /// <summary>
    /// The dissolve value ramps from 0 to this maximum.
    /// </summary>
    private const float DISOLVE_MAX_VALUE = 1.5f;

    public float DieAfter = 0.5f;

    public Animation Anim;

    public AnimationInfo GrowAnimation;
    public AnimationInfo IdleAnimation;
    public AnimationInfo HitAnimation;
    public AnimationInfo HealAnimation;
    public AnimationInfo DeathAnimation;

    public GameObject SporesFxPrefab;

    public float DisolveTime = 1;
    public Renderer MainRenderer;
    public Material DisolveMaterial;

    private Action _onDeath;

    private bool _dying;

    public override void ReceiveHit() {
        if (!_dying) {
            Anim.Play(HitAnimation, null);
        }
    }

    public override void Die(Action onDeath) {
        _dying = true;

        Anim.Play(DeathAnimation, () => {
            // The dissolve runs on another component, so it goes on if this object is destroyed by
            // the death callback.
            AnimationCallbackListener.Instance.StartCoroutine(Disolve(DisolveTime));
        });

        Anim.transform.parent = null;

        _onDeath = onDeath;
        StartCoroutine(InvokeOnDeath(DieAfter));
    }

    public void Idle() {
        Anim.Play(IdleAnimation, null);
    }

    public void Grow() {
    }

    public override void Spawn(Action onFinish) {
        // This is a 180° turn about the vertical axis.
        Anim.transform.rotation = Quaternion.Euler(180 * Vector3.up);

        Anim.Play(GrowAnimation, () => { Idle(); });

        // onFinish is called right away, not when the grow clip ends.
        if (onFinish != null) {
            onFinish();
        }
    }

    public void Heal(Action onHeal) {
        Anim.Play(HealAnimation, null);

        if (SporesFxPrefab != null) {
            //instancia os esporos na raiz
            var go = Instantiate(SporesFxPrefab, transform.position, Quaternion.identity) as GameObject;

            //faz o transform dele bater com o transform da arvore no prefab
            go.transform.parent = Anim.transform;
            // These copy the prefab's own local offsets, so the spores sit relative to the tree as
            // they were authored.
            go.transform.localPosition = SporesFxPrefab.transform.localPosition;
            go.transform.localRotation = SporesFxPrefab.transform.localRotation;
            go.transform.localScale = Vector3.one;
        }

        if (onHeal != null) {
            onHeal();
        }
    }

    protected void OnDestroy() {
        // This resets whatever material the renderer shares at that moment.
        SetDisolve(0);
    }

    private void SetDisolve(float value) {
        if (MainRenderer != null && MainRenderer.sharedMaterial != null) {
            var mat = MainRenderer.sharedMaterial;
            if (mat.HasProperty(DISOLVE_PROPERTY)) {
                mat.SetFloat(DISOLVE_PROPERTY, value);
            } else {
                DebugLog.Info("Shader does not have disolve property");
            }
        }
    }

    private IEnumerator InvokeOnDeath(float dieAfter) {
        yield return new WaitForSeconds(dieAfter);

        if (_onDeath != null) {
            _onDeath();
        }
    }

    private IEnumerator Disolve(float time) {
        // A fresh copy is used so that dissolving does not change the DisolveMaterial asset.
        MainRenderer.sharedMaterial = new Material(DisolveMaterial);

        SetDisolve(0);
        var start = Time.time;
        while (Time.time < start + time) {
            // With time 1, after 0.5 s the value is 0.75.
            var t = Mathf.Lerp(0, DISOLVE_MAX_VALUE, (Time.time - start) / time);
            SetDisolve(t);
            yield return null;
        }

        // Setting the maximum here covers the last frame, which the loop stops short of.
        SetDisolve(DISOLVE_MAX_VALUE);
        yield return null;

        Destroy(Anim.gameObject);
    }
}
