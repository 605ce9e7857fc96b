namespace Tutorial.Configuration
{
	/// <summary>
	/// The regiments (by their id) whose possession starts a tutorial batch.
	/// </summary>
	public enum RegimentType
	{
		/// <summary>
		/// The name is the regiment id itself, so spelling must match.
		/// </summary>
		MAG_1
	}
}
