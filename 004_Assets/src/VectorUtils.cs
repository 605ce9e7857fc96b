using UnityEngine;

public static class VectorUtils
{
	/// <summary>
	///     Turns a delta on the ground (x, z) into the camera holder's pan velocity, which moves the camera the
	///     other way: CameraUtils adds velocity.y to the holder's x and takes velocity.x from its z.
	/// </summary>
	public static void Orient(ref Vector2 groundDelta)
	{
		// For example, (1, 2) becomes (2, -1).
		groundDelta = new Vector2(groundDelta.y, -groundDelta.x);
	}

	public static Vector2 GetMidPoint(Vector2 point1, Vector2 point2)
	{
		return (point1 + point2) / 2f;
	}

	/// <summary>
	///     The distance between two points on the ground, height left out.
	/// </summary>
	public static float GroundDistance2D(Vector3 point1, Vector3 point2)
	{
		// Only x and z are used, so a point's height never changes the distance.
		return Vector2.Distance(new Vector2(point1.x, point1.z), new Vector2(point2.x, point2.z));
	}
}
