using UnityEngine;

// The battle scene's camera values from which CameraLoader builds the camera's pan area: the pan per map tile and the padding around the map.
public class CoreGameCameraSettings : MonoBehaviour
{
	/// <summary>
	/// Public fields, so Unity serialises them and they can be set in the inspector.
	/// </summary>
	public float _panPerTileX;
	public float _panPerTileY;
	public float _panPaddingZoomedOut;
}
