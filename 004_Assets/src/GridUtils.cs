/*
 * Converts between screen, world and a 100-cell grid index space, raycasting against a plane
 * collider that is created lazily from a loaded prefab and kept across scene loads. A shared
 * singleton holds the collider, and static methods forward to protected virtual instance methods.
 * IsInitialized reads the field without creating the collider, so screen lookups return raw screen
 * coordinates until something touches gridPlaneCollider, for example ProjectWorldPosOnGrid.
 */
using UnityEngine;

public class GridUtils {

    public static GridUtils singleton = new GridUtils();

    public static bool IsInitialized() {
        return singleton._collider != null;
    }

    public GridUtils() {
    }

    private Collider _collider;
    /// <summary>
    /// The first read instantiates the grid prefab, keeps it across scene loads and caches its
    /// Collider.
    /// </summary>
    private Collider _gridPlaneCollider {
        get {
            if(_collider == null) {
                GameObject colliderObject = GameObject.Instantiate<GameObject>(ResourcesManager.Instance.Load<GameObject>(LoadingConstants.GRID));
                GameObject.DontDestroyOnLoad(colliderObject);
                _collider = colliderObject.GetComponent<Collider>();
            }
            return _collider;
        }
    }

    public static Collider gridPlaneCollider {
        get {
            return singleton._gridPlaneCollider;
        }
        set {
            // Assigning replaces the cached collider; assigning null makes the next read
            // instantiate the prefab again.
            singleton._collider = value;
        }
    }

    public const float worldYOffset = 1f;
    public const int gridSize = 100;

    protected virtual Vector2 worldToGridPosition(Vector3 worldPosition) {
        int nx, ny;
        worldToGridPosition(worldPosition, out nx, out ny);
        return new Vector2(nx, ny);
    }

    public static Vector2 WorldToGridPosition(Vector3 worldPosition) {
        return singleton.worldToGridPosition(worldPosition);
    }

    public static Vector3 ProjectWorldPosOnGrid(Vector3 worldPos) {
        return singleton.projectWorldPosOnGrid(worldPos);
    }

    /// <summary>
    /// Casts straight down from y 1000 for up to 10000 units; a miss returns the world origin.
    /// </summary>
    public Vector3 projectWorldPosOnGrid(Vector3 worldPos) {
        // Must ray through from high above since primordia are raised
        worldPos.y = 1000;
        Ray ray = new Ray(worldPos, new Vector3(0, -1, 0));
        RaycastHit hitInfo;
        if(gridPlaneCollider.Raycast(ray, out hitInfo, 10000.0f)) {
            return hitInfo.point;
        }
        else {
            return new Vector3(0, 0, 0);
        }
    }

    protected virtual void worldToGridPosition(Vector3 worldPosition, out int x, out int y) {
        // Grid axes are mirrored around the origin offset of 50. World x 12.3 floors to 12 and
        // gives cell 38, and x -0.5 floors to -1 and gives 51.
        x = worldOriginOffset() - Mathf.FloorToInt(worldPosition.x);
        y = worldOriginOffset() - Mathf.FloorToInt(worldPosition.z);
    }

    protected virtual int worldOriginOffset() {
        return gridSize / 2;
    }

    public static void WorldToGridPosition(Vector3 worldPosition, out int x, out int y) {
        singleton.worldToGridPosition(worldPosition, out x, out y);
    }

    public static Vector3 GridToWorldPosition(int x, int y) {
        return singleton.gridToWorldPosition(x, y);
    }

    public static Vector3 GridToWorldPosition(float x, float y) {
        return singleton.gridToWorldPosition(x, y);
    }


    protected virtual Vector3 gridToWorldPosition(float x, float y) {
        // Inverse of the index mapping: cell 38 maps back to world 12, and the height is always
        // worldYOffset.
        return new Vector3(worldOriginOffset() - x, worldYOffset, worldOriginOffset() - y);
    }

    /// <summary>
    /// Returns the raw screen point with z 0 before the collider exists, the hit point on the grid,
    /// or Vector3.zero when there is no main camera or the ray misses.
    /// </summary>
    protected virtual Vector3 screenToWorldPosition(Vector2 screenPosition) {
        Vector3 position = new Vector3(screenPosition.x, screenPosition.y, 0.0f);
        if(!IsInitialized()) {
            return position;
        }

        if(Camera.main != null) {
            Ray ray = Camera.main.ScreenPointToRay(position);

            RaycastHit hitInfo;
            if(gridPlaneCollider.Raycast(ray, out hitInfo, 10000.0f)) {
                return hitInfo.point;
            }
        }

        return Vector3.zero;
    }

    public static Vector3 ScreenToWorldPosition(Vector2 screenPosition) {
        return singleton.screenToWorldPosition(screenPosition);
    }

    protected virtual Vector3 worldToViewportPosition(Vector3 worldPosition) {
        return Camera.main.WorldToViewportPoint(worldPosition);
    }

    public static Vector3 WorldToViewportPosition(Vector3 worldPosition) {
        return singleton.worldToViewportPosition(worldPosition);
    }

    protected virtual Vector3 worldToScreenPosition(Vector3 worldPosition) {
        return Camera.main.WorldToScreenPoint(worldPosition);
    }

    public static Vector3 WorldToScreenPosition(Vector3 worldPosition) {
        return singleton.worldToScreenPosition(worldPosition);
    }
}
