using UnityEngine;

/// <summary>
/// Two screen-space finger positions, in pixels.
/// </summary>
public class FingersData
{
	public Vector2 finger1;
	public Vector2 finger2;
	
	/// <summary>
	///     Fingers data is the representation of the positions of the two fingers in a multi touch gesture.
	///     Entitas uses it as a way to organize the state of the current and previous finger values.
	/// </summary>
	public FingersData()
	{
	}

	/// <summary>
	/// The world-space properties below re-project on every access. They reflect the camera at the
	/// time they are read, not when the fingers were stored.
	/// </summary>
	public Vector2 fingerMidPoint
	{
		get
		{
			return VectorUtils.GetMidPoint(finger1, finger2);
		}
	}
	
	public float gap
	{
		get
		{
			return Vector2.Distance(finger1, finger2);
		}
	}
	
	public Vector3 finger1WorldPosition
	{
		get
		{
			return GridUtils.ScreenToWorldPosition(finger1);
		}
	}
	
	public Vector3 finger2WorldPosition
	{
		get
		{
			return GridUtils.ScreenToWorldPosition(finger2);
		}
	}
	
	public Vector3 fingerWorldMidPoint
	{
		get
		{
			return GridUtils.ScreenToWorldPosition(fingerMidPoint);
		}
	}
	
	public float gapWorld
	{
		get
		{
			return VectorUtils.GroundDistance2D(finger1WorldPosition, finger2WorldPosition);
		}
	}
}
