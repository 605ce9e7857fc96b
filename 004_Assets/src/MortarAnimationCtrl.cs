/*
 * Animates the artillery unit. Fire stores the target and callback, then turns RotationAnchor
 * toward the target at AimAtTargetSpeed degrees per second. It then turns on the detonator effect
 * and plays the fire clip, and after DelayBeforeShooting spawns a CanonBall at ProjectileLocator.
 * When the ball lands, the camera shakes and the ball's Boom calls onExplode. Fragment launches a
 * fragment ball from any source without aiming. Die swaps to the detached death animation and
 * calls back after DieAfter seconds.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Controlador de animacoes do Artillery
/// </summary>
public class MortarAnimationCtrl : AnimationCtrl {
    public float DelayBeforeShooting = 0.5f;
    public float AimAtTargetSpeed = 5.0f; //graus por segundo
    public float LagBeforeFire = 0.05f;

    public float DieAfter = 0.5f;

    public Animation Anim;

    public AnimationInfo FireAnimation;
    public AnimationInfo IdleAnimation;
    public AnimationInfo HitAnimation;

    public GameObject ProjectilePrefab;
    public GameObject FragmentPrefab;
    public Transform ProjectileLocator;
    public Transform RotationAnchor;
    public GameObject DetonatorFx;

    public AnimationInfo DeathAnimation;
    public Animation DeathAnim;

    private Transform _fireMainTarget;
    /// <summary>
    /// Invoke cannot pass arguments, so ShootNow reads these fields. A second Fire before the shot
    /// goes off replaces them.
    /// </summary>
    private Action _fireOnExplode;

    private Action _onDeath;

    public override void Die(Action onDeath) {
        Anim.gameObject.SetActive(false);
        DeathAnim.gameObject.SetActive(true);
        // Unparenting lets the death clip keep playing if this object is destroyed.
        DeathAnim.transform.parent = null;
        DeathAnim.Play(DeathAnimation, () => { Destroy(DeathAnim.gameObject); });

        _onDeath = onDeath;
        StartCoroutine(InvokeOnDeath(DieAfter));
    }

    private IEnumerator InvokeOnDeath(float dieAfter) {
        yield return new WaitForSeconds(dieAfter);

        if (_onDeath != null) {
            _onDeath();
        }
    }

    public override void ReceiveHit() {
        Anim.Play(HitAnimation, null);
    }

    public void Fire(Transform mainTarget, Action onExplode) {
        _fireMainTarget = mainTarget;
        _fireOnExplode = onExplode;

        AimAt(mainTarget, () => {
            ToggleDetonatorFx(true);
            Anim.Play(FireAnimation, null);
            Invoke("ShootNow", DelayBeforeShooting);
        });
    }

    public void Fragment(Transform Source, Transform target, Action onExplode) {
        // Unlike Fire, this skips aiming, the delay and the camera shake at launch.
        SpawnAndAnimate(FragmentPrefab, Source, target, onExplode);
    }

    public Coroutine AimAt(Transform target, Action onFinish) {
        return StartCoroutine(AimAtEnum(target, onFinish));
    }

    protected void Start() {
        ToggleDetonatorFx(false);
        Anim.Play(IdleAnimation, null);
    }

    private void ShootNow() {
        ToggleDetonatorFx(false);
        CameraUtils.Shake("mortarShoot", 0f);
        SpawnAndAnimate(ProjectilePrefab, ProjectileLocator, _fireMainTarget, _fireOnExplode);
    }

    private void ToggleDetonatorFx(bool isActive) {
        if (DetonatorFx != null) {
            DetonatorFx.SetActive(isActive);
        }
    }

    private void SpawnAndAnimate(GameObject prefab, Transform Source, Transform target, Action onExplode) {
        // The prefab must carry a CanonBall component.
        var go = Instantiate(prefab, Source.position, Quaternion.identity) as GameObject;
        var canonBall = go.GetComponent<CanonBall>();
        // The closure captures this ball, so each shot booms its own projectile.
        Action HurtCallback = delegate() {
            CameraUtils.Shake("mortarExplodeMain", 0f);
            canonBall.Boom(onExplode);
        };
        canonBall.Fire(Source.position, target.position, HurtCallback);
    }

    private IEnumerator AimAtEnum(Transform target, Action onFinish) {
        var startTime = Time.time;

        var fromRot = RotationAnchor.rotation;
        // Zeroing y keeps the aim to a yaw turn. The direction is measured from this transform,
        // not from the anchor.
        var relativePos = target.position - transform.position;
        relativePos.y = 0;

        var toRot = Quaternion.LookRotation(relativePos);

        var angle = Quaternion.Angle(fromRot, toRot);
        // For example, a 90° turn at 5°/s takes 18 s.
        var duration = angle / AimAtTargetSpeed;

        // When the anchor already faces the target, the duration is 0 and the loop is skipped.
        while (Time.time < startTime + duration) {
            var t = Mathf.Clamp01((Time.time - startTime) / duration);
            RotationAnchor.rotation = Quaternion.Lerp(fromRot, toRot, t);

            yield return null;
        }

        // Snapping to the end rotation covers the last frame, where t stopped short of 1.
        RotationAnchor.rotation = toRot;
        yield return new WaitForSeconds(LagBeforeFire);

        if (onFinish != null) {
            onFinish();
        }
    }
}
