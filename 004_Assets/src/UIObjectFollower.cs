using UnityEngine;

// Keeps a UI object over a target of the world: each frame the target's position (plus a world offset), seen by its
// camera, is put where the UI camera sees the same point, then moved by a pixel offset.
public class UIObjectFollower : MonoBehaviour
{
    private Transform _target;
    private Vector3 _offset;
    private Vec2 _offsetInPixel;
    private bool _following;

    public void Init(Transform target, Vec3 offset, Vec2 offsetInPixel, bool needsHeightAdjustment = false)
    {
        // Only turns the engine-free Vec3 into a Vector3.
        Init(target, new Vector3(offset.x, offset.y, offset.z), offsetInPixel, needsHeightAdjustment);
    }

    public void Init(Transform target, Vector3 offset, Vec2 offsetInPixel, bool needsHeightAdjustment = false)
    {
        _target = target;
        _offset = offset;
        _offsetInPixel = offsetInPixel;
        // Places the object at once instead of waiting for the next LateUpdate.
        StartFollowing();
    }

    public void StartFollowing()
    {
        _following = true;
        Follow();
    }

    /// <summary>
    /// LateUpdate runs after the target has moved in this frame's Update.
    /// </summary>
    void LateUpdate()
    {
        if (_following)
        {
            Follow();
        }
    }

    private void Follow()
    {
        // Nothing moves until a target is set, or after the target is destroyed. The same holds
        // when either camera is missing.
        if (_target == null)
        {
            return;
        }
        var targetCamera = NGUITools.FindCameraForLayer(_target.gameObject.layer);
        var uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        if (targetCamera == null || uiCamera == null)
        {
            return;
        }
        // The world point goes to the viewport (0 to 1) through the target's camera, then back to
        // the world through the UI camera.
        transform.position = uiCamera.ViewportToWorldPoint(targetCamera.WorldToViewportPoint(_target.position + _offset));
        var local = transform.localPosition;
        // The pixel offset is added in local units. Forcing z to 0 keeps the object on its panel's
        // plane.
        transform.localPosition = new Vector3(local.x + _offsetInPixel.x, local.y + _offsetInPixel.y, 0f);
    }
}
