/*
 * Holds float and integer clamps and a lazily built table of distances from the origin for integer
 * offsets 0 to 99 on each axis.
 */
using UnityEngine;
public static class RectUtils {
	static private bool squaresLookupTableComputed = false;
	static private float[,] distances;
	/// <summary>
	/// Builds the table on first use; GetDistance(3, 4) returns 5. Both indices must lie between 0
	/// and 99.
	/// </summary>
	public static float GetDistance (int x, int y) {
		if (!squaresLookupTableComputed) {
			ComputeDistances();
		}
		return distances[x,y];
	}
	public static void ComputeDistances() {
		System.DateTime timeBeforeComputing = HeroTime.UtcNow;
		distances = new float[100, 100];
		// Float loop counters let i * i + j * j be computed in float before the square root, and
		// they are cast back to int for indexing.
		for(float i = 0; i < 100; i++) {
			for(float j = 0; j < 100; j++) {
				distances[(int)i,(int)j] = Mathf.Sqrt(i * i +  j * j);
				
			}
		}
		double milliseconds = (HeroTime.UtcNow - timeBeforeComputing).TotalMilliseconds;
		Debug.Log("TimeTaken to compute distances: " + milliseconds + "ms");
		
		squaresLookupTableComputed = true;
	}

	public static float Clamp(float v, float min, float max)
	{
		// If min is greater than max, values below min return min and all others return max.
		if (v < min)
		{
			return min;
		}
		else if (v > max)
		{
			return max;
		}

		return v;
	}

	public static int Clamp(int v, int min, int max)
	{
		if (v < min)
		{
			return min;
		}
		else if (v > max)
		{
			return max;
		}

		return v;
	}

  // Fit x, y into the rectangle
  public static IntVector2 ClampXYInRect(int x, int y, int rectX, int rectY, int width, int height) {
    // The upper limit is inclusive at start + size - 1: x 12 with rectX 0 and width 10 becomes 9.
    return new IntVector2(
      Clamp(x, rectX, rectX + width - 1),
      Clamp(y, rectY, rectY + height - 1)
    );
  }

  // Fit v into the rectangle
  public static IntVector2 ClampPointInRect(IntVector2 point, int x, int y, int width, int height) {
    return ClampXYInRect(point.x, point.y, x, y, width, height);
  }
}
