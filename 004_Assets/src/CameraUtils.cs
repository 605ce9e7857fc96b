/*
 * Drives a map camera rig in which a holder object, the main camera's parent, carries the pan on
 * its world x and z, and the camera's local z carries the zoom. Static entry points forward to one
 * shared instance whose protected virtual methods do the work. Coroutines for animated centering,
 * tap zoom and shake run on the assigned CameraSettings component, which also supplies the zoom
 * limits, pan boundaries, clamp plane and shake table. Screen-to-world lookups go through
 * GridUtils raycasts against the grid collider, so most results fall back to zero when the main
 * camera or that collider is missing. Pan and zoom can also be saved to and restored from
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class CameraUtils {

	/// <summary>
	/// Must be assigned before any call that reads zoom limits, boundaries, the pitch curve or
	/// shake configs, or that starts or stops a coroutine, since every coroutine here runs on this
	/// component.
	/// </summary>
	public CameraSettings CameraSettings;

    public CameraUtils() {}

    /// <summary>
    /// Shared instance behind every static method; replacing it with a subclass swaps the behaviour
    /// of all the protected virtual methods at once.
    /// </summary>
    public static CameraUtils singleton = new CameraUtils();

    /// <summary>
    /// Boundary checks clamp points in this transform's local x and z, so moving or rotating it
    /// moves the allowed pan area.
    /// </summary>
    public Transform clampPlane {
        get {
            return this.CameraSettings.ClampPlane;
        }
    }

    public static void MatchGridPosToScreenPos(Vector3 gridPos, Vector2 screenPos) {
        singleton.matchGridPosToScreenPos(gridPos, screenPos);
    }

    /// <summary>
    /// Returns the pan that would put worldPos under a screen point given as fractions of the
    /// camera's pixel rect, without moving anything. It shifts the current pan by the xz gap
    /// between the grid point now under that screen point and worldPos projected on the grid.
    /// Example: center (0.5, 0.5) shows (10, 0, 20), the target projects to (15, 0, 25), so a pan
    /// of (3, 7) becomes (8, 12).
    /// </summary>
    public static Vector2 PanToWorldPos(Vector3 worldPos, Vector2 relativeScreenPos) {
		if(singleton.mainCamera() == null) {
			return Vector2.zero;
		}

        Vector3 screenWorldPos = GridUtils.ScreenToWorldPosition(new Vector2(singleton.mainCamera().pixelRect.width * relativeScreenPos.x, singleton.mainCamera().pixelRect.height * relativeScreenPos.y));
        // A screen ray that misses the grid comes back from GridUtils as Vector3.zero, which is
        // taken here as no usable point.
        if(screenWorldPos.magnitude <= 0) {
            return Vector2.zero;
        }

        Vector3 difference = GridUtils.ProjectWorldPosOnGrid(worldPos);

        Vector2 oldPan = GetPanPosition();
        Vector2 newPan = oldPan + new Vector2(difference.x, difference.z) - new Vector2(screenWorldPos.x, screenWorldPos.z);
        return newPan;
    }

    public static IEnumerator CenterCameraTo(Vector3 worldPos, Vector3 relativeScreenPos, float newZoom, bool animated, float duration) {
        if(!singleton.isScrollCamActive()) {
            yield break;
        }
        float oldZoom = ZoomPosition();
        // The target zoom is applied only while the new pan is measured, because the point under
        // the screen position depends on zoom; the old zoom is put back before anything moves.
        SetZoomPosition(newZoom);
        Vector2 oldPan = GetPanPosition();
        Vector2 newPan = PanToWorldPos(worldPos, relativeScreenPos);

        SetZoomPosition(oldZoom);

        if(!animated) {
            SetPanPosition(newPan);
        }
        else {
            float elapsed = 0f;
            // Eases pan and zoom together with smootherstep; on the last pass the ratio is clamped
            // to 1, so both land exactly on their targets. A duration of zero or less skips the
            // loop and leaves the camera as it was, and the loop stops early if the camera or grid
            // collider goes away.
            while(elapsed < duration && singleton.isScrollCamActive()) {
                // Pinch and drag gestures held in Repo.core are discarded on every animated frame,
                // so none recorded during the animation are still pending when it ends.
                if(Repo.core.hasPinchGesture) {
                    Repo.core.RemovePinchGesture();
                }
                if(Repo.core.hasDragGesture) {
                    Repo.core.RemoveDragGesture();
                }
                elapsed += Time.deltaTime;
                Vector2 pan = Vector2.Lerp(oldPan, newPan, smootherstep(0, 1, elapsed / duration));
                float zoom = Mathf.Lerp(oldZoom, newZoom, smootherstep(0, 1, elapsed / duration));
                SetZoomPosition(zoom);
                SetPanPosition(pan);
                yield return new WaitForEndOfFrame();
            }
        }
        yield return new WaitForEndOfFrame();
    }

    public static IEnumerator MoveCameraTo(Vector2 pan, float zoom, bool animated) {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// The velocity is in drag space: its y moves the holder along world x and its x along negative
    /// world z.
    /// </summary>
    public static void MoveCameraHolder(Vector2 velocity) {
        singleton.moveCameraHolder(velocity);
    }

    public static void MoveCameraHolderToPosition(Vector3 position) {
        singleton.moveCameraHolderToPosition(position);
    }

    public static void SetPanPosition(Vector2 pan) {
        singleton.setPanPosition(pan);
    }

    public static Vector2 GetPanPosition() {
        return singleton.getPanPosition();
    }

    public static void ZoomCamera(float delta) {
        singleton.zoomCamera(delta);
    }

    public static bool IsOutOfZoomBounce() {
        return singleton.isOutOfZoomBounce();
    }

    public static float DeltaZoomToBound() {
        return singleton.deltaZoomToBound();
    }
		
    public static Vector2 VectorToPanBoundary() {
		return singleton.vectorToPanBoundery();
	}

	public static bool IsCameraViewPortOutOfBoundary() {
		return singleton.isCameraViewPortOutOfBoundary();
	}

    public static float ZoomPosition() {
        return singleton.zoomPosition();
    }

    /// <summary>
    /// Maps the current zoom to a 0..1 fraction between minZoom and maxZoom. Example: min -20, max
    /// -5, current -10 gives 10 / 15 = 0.667. Zoom beyond either limit gives a value outside 0..1.
    /// </summary>
    public static float GetZoomLevel() {
        float current = ZoomPosition();
        float min = singleton.CameraSettings.minZoom;
        float max = singleton.CameraSettings.maxZoom;
        float level = (current - min)/(max-min);
		return level;
    }

    public static void SetZoomPosition(float zoom) {
        singleton.setZoomPosition(zoom);
    }

    /// <summary>
    /// Uses the first config whose Id matches exactly; it returns 0 when none matches or when the
    /// settings or their table are not set.
    /// </summary>
    public static float GetShakeValue(string shakeConfig) {
        float value = 0;
        if(singleton != null && singleton.CameraSettings != null && singleton.CameraSettings.ShakeConfigs != null) {
            var config = System.Array.Find(singleton.CameraSettings.ShakeConfigs, (CameraSettings.ShakeConfig c) => c.Id == shakeConfig);
            if(config != null) {
                value = config.Intensity;
            }
        }
        return value;
    }
            
    /// <summary>
    /// The 0.005 is subtracted from the intensity each frame, so an intensity of 0.1 shakes for 20
    /// frames. The shake moves the camera's own transform, not the holder.
    /// </summary>
    public static void Shake(string shakeConfig, float addedShake = 0) {
        float shakeTreshold = 0.005f;
        float shake = GetShakeValue(shakeConfig) + addedShake;
        singleton.CameraSettings.StartCoroutine(singleton.shake(
            shake,
            singleton.mainCamera().gameObject.transform,
            shakeTreshold
        ));
    }

    public static void IncrementZoomTowardsMax(float duration) {
        singleton.CameraSettings.StartCoroutine(singleton.incrementZoomTowardsMax(duration));
    }

    public static void IncrementZoomTowardsMin(float duration) {
        singleton.CameraSettings.StartCoroutine(singleton.incrementZoomTowardsMin(duration));
    }

    public static GameObject CameraHolder() {
        return singleton.cameraHolder();
    }

    /// <summary>
    /// Stops every coroutine on the CameraSettings component, including shakes and tap zooms in
    /// progress.
    /// </summary>
    public static void StopCameraCoroutines() {
        singleton.CameraSettings.StopAllCoroutines();
    }

    #region protected virtual functions

    protected virtual void moveCameraHolder(Vector2 velocity) {
        if(mainCamera() == null || !mainCamera().gameObject.activeSelf) {
            return;
        }
        // The Vector2 velocity widens to a Vector3 with z 0 when passed on, and only its x and y
        // are read.
        moveCameraHolderToPosition(addDragVelocityToCameraHolderPosition(velocity));
    }

    protected virtual void moveCameraHolderToPosition(Vector3 position) {
        if(mainCamera() == null) {
            return;
        }
        cameraHolder().transform.position = position;
    }

    /// <summary>
    /// Pan x goes to holder x and pan y to holder z; the holder's height is kept.
    /// </summary>
    protected void setPanPosition(Vector2 pan) {
        if(mainCamera() == null) {
            return;
        }
        Vector3 currentPosition = CameraHolder().transform.position;
        currentPosition.x = pan.x;
        currentPosition.z = pan.y;
        CameraHolder().transform.position = currentPosition;
    }

    protected Vector2 getPanPosition() {
        if(mainCamera() == null) {
            return Vector2.zero;
        }
        Vector3 pos = CameraHolder().transform.position;
        return new Vector2(pos.x, pos.z);
    }

    /// <summary>
    /// Example: holder at (10, 5, 10) with velocity (2, 3) ends at (13, 5, 8).
    /// </summary>
    protected virtual Vector3 addDragVelocityToCameraHolderPosition(Vector3 velocity) {
        Vector3 holderPosition = cameraHolderPosition();

        float newHolderPositionX = holderPosition.x + velocity.y;
        float newHolderPositionZ = holderPosition.z - velocity.x;

        return new Vector3(newHolderPositionX, holderPosition.y, newHolderPositionZ);
    }

    /// <summary>
    /// Corrections shorter than 0.001 are treated as already inside, which absorbs raycast jitter.
    /// </summary>
    protected virtual bool isCameraViewPortOutOfBoundary() {
		Vector2 vector = vectorToPanBoundery ();
        return vector.magnitude > .001f;
	}

    /// <summary>
    /// Returns the pan correction that brings the viewport back inside the boundaries, expressed in
    /// drag space through from3DTo2D, so MoveCameraHolder can apply it directly. In the result, y
    /// carries world x and x carries negated world z.
    /// </summary>
    protected virtual Vector2 vectorToPanBoundery() {
        if(mainCamera() == null || !mainCamera().gameObject.activeSelf) {
            return Vector2.zero;
        }
        Vector3 topLeft = viewPortTopLeft();
        Vector3 topRight = viewPortTopRight();
        Vector3 bottomLeft = viewPortBottomLeft();
        Vector3 bottomRight = viewPortBottomRight();

        Vector2 distanceToOutOfBoundary = Vector2.zero;

        // The top-left corner corrects only the x component of the result, the bottom-left only y,
        // and the bottom-right both.
        if(isPositionOutOfBoundary(topLeft)) {
            Vector3 delta3D = clampedPoint(topLeft) - topLeft;
            distanceToOutOfBoundary.x += from3DTo2D(delta3D).x;
        }

        if(isPositionOutOfBoundary(bottomLeft)) {
            Vector3 delta3D = clampedPoint(bottomLeft) - bottomLeft;
            distanceToOutOfBoundary.y += from3DTo2D(delta3D).y;
        }

	    if(isPositionOutOfBoundary(bottomRight)) {
            Vector3 delta3D = clampedPoint(bottomRight) - bottomRight;
            distanceToOutOfBoundary += from3DTo2D(delta3D);
        }

		Vector3 topCenter = viewPortTopMiddle(); 
		float bottomLength = Mathf.Abs(bottomLeft.x - bottomRight.x);
		float height = Mathf.Abs(topLeft.z - bottomLeft.z);
		// Viewport and boundary extents are compared as raw world x and z spans, not in the clamp
		// plane's local space.
		float boundsBottomLength = Mathf.Abs(this.CameraSettings.bottomLeftBoundary.x - this.CameraSettings.topRightBoundary.x);
		float boundsHeightLength = Mathf.Abs(this.CameraSettings.bottomLeftBoundary.z - this.CameraSettings.topRightBoundary.z);

		Vector3 endCenterPos = new Vector3(this.CameraSettings.topRightBoundary.x*0.5f + this.CameraSettings.bottomLeftBoundary.x*0.5f,0f, this.CameraSettings.topRightBoundary.z);
		Vector3 projectionEndCenterPos = GridUtils.ProjectWorldPosOnGrid(endCenterPos);
		
		Vector2 diffBetweenTheStartAndEndCenter = from3DTo2D(projectionEndCenterPos - topCenter);
		
		// When the viewport is wider or taller than the bounds, no corner correction can fit it,
		// so on that axis the viewport's top-center is aligned with the center of the boundary's
		// top edge projected onto the grid. Wider sets y (world x) and taller sets x (world z);
		// both replace the whole result.
		if(bottomLength > boundsBottomLength && height > boundsHeightLength) {
			distanceToOutOfBoundary = diffBetweenTheStartAndEndCenter;
		}
		else
		if(bottomLength > boundsBottomLength) {
			distanceToOutOfBoundary.y = diffBetweenTheStartAndEndCenter.y;
		}
		else
		if(height > boundsHeightLength) {
			distanceToOutOfBoundary.x = diffBetweenTheStartAndEndCenter.x;
		}

        return distanceToOutOfBoundary;
	}

    protected virtual Vector3 viewPortBottomLeft() {
        return GridUtils.ScreenToWorldPosition(new Vector2(0f, 0f));
    }

    protected virtual Vector3 viewPortTopRight() {
        if(singleton.mainCamera() == null) {
            // Vector2.zero converts to Vector3.zero for this return type.
            return Vector2.zero;
        }
        Rect rect = mainCamera().pixelRect;
        return GridUtils.ScreenToWorldPosition(new Vector2(rect.width, mainCamera().pixelRect.height));
    }

    protected virtual Vector3 viewPortBottomRight() {
        if(singleton.mainCamera() == null) {
            return Vector2.zero;
        }
        return GridUtils.ScreenToWorldPosition(new Vector2(mainCamera().pixelRect.width, 0f));
    }

    protected virtual Vector3 viewPortTopLeft() {
        if(singleton.mainCamera() == null) {
            return Vector2.zero;
        }
        return GridUtils.ScreenToWorldPosition(new Vector2(0f, mainCamera().pixelRect.height));
    }

    protected virtual Vector3 viewPortMiddle() {
        if(singleton.mainCamera() == null) {
            return Vector2.zero;
        }
        Rect rect = mainCamera().pixelRect;
        return GridUtils.ScreenToWorldPosition(new Vector2(rect.width/2, mainCamera().pixelRect.height/2));
    }

    protected virtual Vector3 viewPortTopMiddle() {
        if(singleton.mainCamera() == null) {
            return Vector2.zero;
        }
        Rect rect = mainCamera().pixelRect;
        return GridUtils.ScreenToWorldPosition(new Vector2(rect.width/2, mainCamera().pixelRect.height));
    }

    /// <summary>
    /// Unity's Vector3 inequality counts points that are extremely close as equal, so tiny float
    /// noise from the round trip through the clamp plane does not register as out of bounds.
    /// </summary>
    protected virtual bool isPositionOutOfBoundary(Vector3 position) {
        Vector3 clamped = clampedPoint(position);
        return clamped != position;
    }

    /// <summary>
    /// Moves the point into the clamp plane's local space, clamps local x and z to the boundary
    /// box, keeps local y, and transforms the result back to world space.
    /// </summary>
    protected virtual Vector3 clampedPoint(Vector3 worldPosition) {
        Vector3 pos = transformToLocalPlane(worldPosition);
        Vector3 clampedPos = new Vector3(
            Mathf.Clamp(pos.x, this.CameraSettings.bottomLeftBoundary.x, this.CameraSettings.topRightBoundary.x),
            pos.y,
            Mathf.Clamp(pos.z, this.CameraSettings.bottomLeftBoundary.z, this.CameraSettings.topRightBoundary.z)
        );
        return transformFromLocalPaneToGlobal(clampedPos);
    }

    protected virtual Vector3 transformToLocalPlane(Vector3 worldPosition) {
        return this.clampPlane.InverseTransformPoint(worldPosition);
    }

    protected virtual Vector3 transformFromLocalPaneToGlobal(Vector3 localPosition) {
        return this.clampPlane.TransformPoint(localPosition);
    }

    /// <summary>
    /// Inverts the drag mapping: a world offset of (3, 0, -2) becomes (2, 3), which
    /// addDragVelocityToCameraHolderPosition turns back into +3 on x and -2 on z.
    /// </summary>
    protected virtual Vector2 from3DTo2D(Vector3 point) {
        return new Vector2(-point.z, point.x);
    }

    protected virtual void zoomCamera(float delta) {
        Camera cam = mainCamera();
        if(cam == null) {
            return;
        }
        Vector3 zoom = cam.transform.localPosition;

        // The new zoom goes through setZoomPosition, so the snap clamp and the pitch curve apply
        // to delta steps too.
        float newZoomPositonZ = zoom.z + delta;
        setZoomPosition(newZoomPositonZ);
    }

    protected void setZoomPosition(float zoom) {
        Camera cam = mainCamera();
        if(cam == null) {
            return;
        }
        Vector3 zoomPosition = cam.transform.localPosition;
        // The snap limits are numerically ordered with maxZoomSnap as the lower bound and
        // minZoomSnap as the upper.
        if(zoom < this.CameraSettings.maxZoomSnap) {
            zoom = this.CameraSettings.maxZoomSnap;
        }
        if(zoom > this.CameraSettings.minZoomSnap) {
            zoom = this.CameraSettings.minZoomSnap;
        }

        // The zoom level is 0 at minZoom and 1 at maxZoom (min -20, max -5 and zoom -10 give
        // 0.667). The curve's value becomes the holder's X Euler angle while Y and Z are kept.
        // Because the clamp uses the snap limits, the level can fall outside 0..1.
        if(this.CameraSettings.UseCameraPitchCurve && this.CameraSettings.zoomAngleXOverTime != null) {
            float zoomLevel = ((this.CameraSettings.minZoom - zoom) / (this.CameraSettings.minZoom - this.CameraSettings.maxZoom));
            float newAngle = cameraHolder().transform.localRotation.eulerAngles.x;
            newAngle = this.CameraSettings.zoomAngleXOverTime.Evaluate(zoomLevel);

            float y = cameraHolder().transform.localRotation.eulerAngles.y;
            float z = cameraHolder().transform.localRotation.eulerAngles.z;

            cameraHolder().transform.localRotation = Quaternion.Euler(newAngle, y, z);
        }

        Vector3 newZoomPosition = new Vector3(zoomPosition.x, zoomPosition.y, zoom);
        cam.transform.localPosition = newZoomPosition;
    }

    protected virtual float zoomPosition() {
        if(mainCamera() == null) {
            return 0;
        }
        return mainCamera().transform.localPosition.z;
    }

    #endregion

    #region private functions

    /// <summary>
    /// Moves the holder so gridPos appears under screenPos, then applies a boundary correction
    /// measured after that first move, so the result stays in bounds even if the match is not
    /// exact.
    /// </summary>
    private void matchGridPosToScreenPos(Vector3 gridPos, Vector2 screenPos) {
        Vector3 worldPos = gridPos;
        Vector3 relativeScreenPos = GridUtils.ScreenToWorldPosition(screenPos);
        Vector2 delta = new Vector2(relativeScreenPos.x - worldPos.x, relativeScreenPos.z - worldPos.z);
        VectorUtils.Orient(ref delta);
        MoveCameraHolder(delta);
        MoveCameraHolder(VectorToPanBoundary());
    }

    /// <summary>
    /// Evaluates 6x^5 - 15x^4 + 10x^3, whose slope and curvature are zero at both ends. For
    /// example, 0.25 gives 0.1035 and 0.5 gives 0.5.
    /// </summary>
    private static float smootherstep(float edge0, float edge1, float x) {
        // Scale, and clamp x to 0..1 range
        x = Mathf.Clamp((x - edge0) / (edge1 - edge0), 0.0f, 1.0f);
        // Evaluate polynomial
        return x * x * x * (x * (x * 6 - 15) + 10);
    }

    /// <summary>
    /// The start position and rotation are captured once, and each frame offsets from them by up to
    /// intensity, so jitter does not accumulate. Intensity drops by decay per frame until it
    /// reaches zero or the camera or grid goes away.
    /// </summary>
    private IEnumerator shake(float intensity, Transform holder, float decay) {
        Vector3 shakingOriginPosition = holder.position;
        Quaternion shakingOriginRotation = holder.rotation;
        while( intensity > 0 && isScrollCamActive()) {
            holder.position = shakingOriginPosition + Random.insideUnitSphere * intensity;
            holder.rotation = new Quaternion(
                GetShakeRandom(shakingOriginRotation.x, intensity),
                GetShakeRandom(shakingOriginRotation.y, intensity),
                GetShakeRandom(shakingOriginRotation.z, intensity),
                GetShakeRandom(shakingOriginRotation.w, intensity));
            intensity -= decay;
            yield return new WaitForEndOfFrame();
        }
    }
    
    protected float GetShakeRandom(float origin, float intensity) {
        // Moves one quaternion component by at most 0.2 times the intensity either way.
        return (float)(origin + Random.Range(-intensity, intensity) * 0.2);
    }

    /// <summary>
    /// True only after the grid collider has been created or assigned, because IsInitialized does
    /// not create it.
    /// </summary>
    private bool isScrollCamActive() {
        return this.mainCamera() != null && GridUtils.IsInitialized();
    }

    /// <summary>
    /// Runs only when zoom is below minZoom, easing it to minZoom over the duration. It stops on a
    /// drag, a pinch, or a tap that is not zooming in. Each frame it re-pins the tap's world point
    /// under the tap's screen point, so the zoom stays centered on the tap.
    /// </summary>
    private IEnumerator incrementZoomTowardsMax(float duration) {
        Camera camera = this.mainCamera();
        if(camera && zoomPosition() < this.CameraSettings.minZoom) {
            float oldZoom = zoomPosition();

            float elapsed = 0.0f;
            while(elapsed < duration && isScrollCamActive()) {
                bool changedDirection = Repo.core.hasTapGesture && !Repo.core.tapGesture.zoomingIn;
                if(Repo.core.hasDragGesture || Repo.core.hasPinchGesture || changedDirection) {
                    break;
                }
                elapsed += Time.deltaTime;
                float zoom = Mathf.Lerp(oldZoom, this.CameraSettings.minZoom, smootherstep(0, 1, elapsed / duration));
                SetZoomPosition(zoom);
                matchGridPosToScreenPos(Repo.core.tapGesture.worldPosition, Repo.core.tapGesture.screenPosition);
                yield return new WaitForEndOfFrame();
            }
        }
        yield return new WaitForEndOfFrame();
    }
    
    /// <summary>
    /// Mirrors incrementZoomTowardsMin's counterpart: runs only when zoom is above maxZoom, eases
    /// to maxZoom, and stops on a drag, a pinch, or a tap that is zooming in.
    /// </summary>
    private IEnumerator incrementZoomTowardsMin(float duration) {
        Camera camera = this.mainCamera();
        if(camera && zoomPosition() > this.CameraSettings.maxZoom) {
            float oldZoom = zoomPosition();

            float elapsed = 0.0f;
            while(elapsed < duration && isScrollCamActive()) {
                bool changedDirection = Repo.core.hasTapGesture && Repo.core.tapGesture.zoomingIn;
                if(Repo.core.hasDragGesture || Repo.core.hasPinchGesture || changedDirection) {
                    break;
                }
                elapsed += Time.deltaTime;
                float zoom = Mathf.Lerp(oldZoom, this.CameraSettings.maxZoom, smootherstep(0, 1, elapsed / duration));
                SetZoomPosition(zoom);
                matchGridPosToScreenPos(Repo.core.tapGesture.worldPosition, Repo.core.tapGesture.screenPosition);
                yield return new WaitForEndOfFrame();
            }
        }
        yield return new WaitForEndOfFrame();
    }

    #endregion

    #region zoom bounds

    /// <summary>
    /// Checks against minZoom and maxZoom, not the snap limits that setZoomPosition clamps to, so
    /// zoom can rest between the two and be reported here.
    /// </summary>
    protected virtual bool isOutOfZoomBounce() {

        if(mainCamera() == null || !mainCamera().gameObject.activeSelf) {
            return false;
        }
        float zoom = zoomPosition();
        bool isOutOfZoomMax = zoom < this.CameraSettings.maxZoom;
        bool isOutOfZoomMin = zoom > this.CameraSettings.minZoom;
        return isOutOfZoomMax || isOutOfZoomMin;
    }

    /// <summary>
    /// Returns what must be added to the zoom to get back inside, overshooting by 0.01. Example:
    /// minZoom -5 and zoom -4 give -1.01, ending at -5.01; maxZoom -20 and zoom -21 give 1.01,
    /// ending at -19.99.
    /// </summary>
    protected virtual float deltaZoomToBound() {

        float offset = 0.01f;
        float zoom = zoomPosition();
        if(zoom > this.CameraSettings.minZoom) {
            return(this.CameraSettings.minZoom - zoom) - offset;
        }
        if(zoom < this.CameraSettings.maxZoom) {
            return(this.CameraSettings.maxZoom - zoom) + offset;
        }
        return 0;
    }

    #endregion

    #region camera pos save/restore

    /// <summary>
    /// Any one stored key triggers a restore, and missing keys default to 0.
    /// </summary>
    public static void LoadCameraPosition() {
        float pan_x = 0f;
        float pan_z = 0f;
        float zoom = 0f;
        bool hasPosition = false;
        if (PlayerPrefs.HasKey("worldmap_cam_pan_x")) {
            pan_x = PlayerPrefs.GetFloat("worldmap_cam_pan_x");
            hasPosition = true;
        }
        if (PlayerPrefs.HasKey("worldmap_cam_pan_z")) {
            pan_z = PlayerPrefs.GetFloat("worldmap_cam_pan_z");
            hasPosition = true;
        }
        if (PlayerPrefs.HasKey("worldmap_cam_zoom")) {
            zoom = PlayerPrefs.GetFloat("worldmap_cam_zoom");
            hasPosition = true;
        }
        if (hasPosition) {
            DebugLog.Info("Restoring Camera Pan & Zoom");
            CameraUtils.TeleportCameraTo(new Vector2(pan_x, pan_z), zoom);
        }
    }

    public static void StoreCameraPosition() {
        if (Camera.main == null) return;

        PlayerPrefs.SetFloat("worldmap_cam_pan_x", CameraUtils.GetPanPosition().x);
        PlayerPrefs.SetFloat("worldmap_cam_pan_z", CameraUtils.GetPanPosition().y);
        PlayerPrefs.SetFloat("worldmap_cam_zoom", CameraUtils.ZoomPosition());
        DebugLog.Info("storing Camera Pan & Zoom");
    }

    /// <summary>
    /// Pan is set before zoom, and the zoom passes through the snap clamp and may reset the
    /// holder's pitch.
    /// </summary>
    public static void TeleportCameraTo(Vector2 pan, float zoom) {
        CameraUtils.SetPanPosition(pan);
        CameraUtils.SetZoomPosition(zoom);
    }

    #endregion

    #region scriptquery

    protected virtual GameObject cameraHolder() {
        if(mainCamera() == null) {
            return null;
        }
        // Requires the main camera to have a parent, which is treated as the holder.
        return mainCamera().gameObject.transform.parent.gameObject;
    }

    /// <summary>
    /// Camera.main is looked up on every call; subclasses can override this to drive another
    /// camera.
    /// </summary>
    protected virtual Camera mainCamera() {
        return Camera.main;
    }

    protected virtual Vector3 cameraHolderPosition() {
        if(mainCamera() == null || !mainCamera().gameObject.activeSelf) {
            return Vector3.zero;
        }
        return cameraHolder().transform.position;
    }

    #endregion
}
