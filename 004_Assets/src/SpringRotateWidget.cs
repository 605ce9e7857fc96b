/*
 * Applies a decaying spring rotation. RotateWidget sets a target Euler step; each frame that
 * target eases toward zero while the current step smoothly chases it and is added to the local
 * rotation. Reset clears all state and restores the identity rotation.
 */
using UnityEngine;

public class SpringRotateWidget : MonoBehaviour
{
    Vector3 _target;
    Vector3 _current;
    Vector3 _velocity;
    public float SmoothTime = 0.2f;
    public float SlowDownSpeed = 2f;

    public void RotateWidget(Vector3 delta)
    {
        _target = delta;
    }

    public void Reset()
    {
        _target = Vector3.zero;
        _current = Vector3.zero;
        _velocity = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    void Update()
    {
        // The decay depends on frame time: at SlowDownSpeed 2 and 60 fps, each frame moves the
        // target about 3.3% of the way to zero.
        _target = Vector3.Lerp(_target, Vector3.zero, Time.deltaTime * SlowDownSpeed);
        _current = Vector3.SmoothDamp(_current, _target, ref _velocity, SmoothTime);
        transform.Rotate(_current);
    }
}
