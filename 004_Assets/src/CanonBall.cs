/*
 * A projectile that flies a quadratic Bézier from origin to destination and calls onFinish on
 * arrival. Boom spawns the explosion, removes the ball model and stops the trail. It calls
 * onExplode after HurtUnitAfter seconds and destroys the object after DieAfter seconds.
 */
using System;
using UnityEngine;

public class CanonBall : MonoBehaviour {
    public float HurtUnitAfter = 0.2f;
    public float DieAfter = 2f;
    public BezierQuadCurveAnimator Curve;

    public GameObject Ball;

    public FxParticles TrailFx;
    public FxParticles ExplosionFx;

    private Action _onExplode;

    public void Fire(Vector3 origin, Vector3 destination, Action onFinish = null) {
        Curve.MoveOnBezierQuad(origin, destination, onFinish);
    }

    public void Boom(Action onExplode) {
        _onExplode = onExplode;

        if (ExplosionFx != null) {
            ExplosionFx.Spawn(transform.position, this.transform);
        }
        Destroy(Ball);

        if (TrailFx != null) {
            TrailFx.Stop();
        }

        // With the defaults, the hurt callback (0.2 s) comes well before the object is destroyed
        // (2 s).
        Invoke("CallBack", HurtUnitAfter);
        Destroy(gameObject, DieAfter);
    }

    private void CallBack() {
        if (_onExplode != null) {
            _onExplode();
        }
    }

    private void OnDestroy() {
        // Dropping the callback on destruction keeps it from running once the object is gone.
        _onExplode = null;
    }
}
