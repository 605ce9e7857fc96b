// What Entitas's code generator writes for the components of the [CoreGameRepository]:
// their indices in the repository's entities (Repo makes its EntityRepository with 3 of them).
public static class CoreGameComponentIds
{
	/// <summary>
	/// Each value indexes an entity's components. They must stay distinct and below the count of 3.
	/// </summary>
	public const int DragGesture = 0;
	public const int PinchGesture = 1;
	public const int TapGesture = 2;
}
