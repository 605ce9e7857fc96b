/*
 * Holds the camera configuration set in the Inspector: pan boundaries, start position, zoom limits
 * and shake intensities. Initialize pushes these values into the static CameraUtils and GridUtils
 * helpers, so it should run before other code relies on GridUtils.gridPlaneCollider or on the
 * camera's position.
 */
using UnityEngine;

public class CameraSettings : MonoBehaviour
{
	public const string CRITICALHIT 		= "criticalHit";
	public const string CLASSBONUS 			= "classBonus";
	public const string RAINOFFIRE 			= "rainOfFire";
	public const string NOVABASE 			= "novaBase";
	public const string NOVAINCREMENT 		= "novaIncrement";
	public const string UNITKILLED 			= "unitKilled";
	public const string MORTARSHOOT 		= "mortarShoot";
	public const string MORTAREXPLODEMAIN 	= "mortarExplodeMain";
	public const string MORTAREXPLODE		= "mortarExplode";
	public const string BARRELEXPLODE		= "barrelExplode";
	
	public Vector3	bottomLeftBoundary 			= new Vector3 ( -25f, 1f, -25f );
	public Vector3	topRightBoundary			= new Vector3 ( 25f, 1f, 25f );
	public bool 	ZoomSticksFingersToGround;
	public Vector2 	startingPosition			= new Vector3 ( 0f,0f );
	public float 	ZoomPinchFactor = 0.12f;
	
	public float	maxZoom						= -9;
	public float 	minZoom						= -3f;
	public float	defaultZoom					= -4.5f;
	public float 	maxZoomSnap					= -15f;
	public float 	minZoomSnap					= -1f;
	public AnimationCurve zoomAngleXOverTime;
	public bool UseCameraPitchCurve;
	
	
	public PanAreaConfig PanArea;
	public Transform ClampPlane;
	public Collider GridPlane;
	
	public ShakeConfig[] ShakeConfigs;
	
	public bool LoadsPositionOnStart;
	
	/// <summary>
	/// Pairs a shake identifier string with an intensity, and is serializable so the array can be
	/// edited in the Inspector.
	/// </summary>
	[System.Serializable]
	public class ShakeConfig
	{
		public string Id;
		public float Intensity;
	}
	
	public void Initialize()
	{
		// Unity's object truth test is false for an unassigned or destroyed PanArea, and then the
		// boundary vectors from the Inspector are kept.
		if(PanArea)
		{
			bottomLeftBoundary = PanArea.Bounds.min;
			topRightBoundary   = PanArea.Bounds.max;
		}
		
		GridUtils.gridPlaneCollider = GridPlane;
		
		// The zoom is set before the teleport, and the saved position is loaded only after both,
		// starting from the default placement.
		CameraUtils.SetZoomPosition( defaultZoom );
		CameraUtils.TeleportCameraTo( startingPosition, defaultZoom );
		
		if(LoadsPositionOnStart)
		{
			CameraUtils.LoadCameraPosition();
		}
	}
}
