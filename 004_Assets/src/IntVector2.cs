// A point on an integer grid.
public struct IntVector2 {

	/// <summary>
	/// Public mutable fields; being a struct, assignments copy both values.
	/// </summary>
	public int x;
	public int y;

	public IntVector2(int x, int y) {
		this.x = x;
		this.y = y;
	}
}
