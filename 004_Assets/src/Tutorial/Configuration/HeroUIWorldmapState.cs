namespace Tutorial.Configuration
{
	/// <summary>
	/// The world map's own menus, which the UI reports as <c>ChangedWorldMapState</c> game actions (by name) when opened.
	/// </summary>
	public enum HeroUIWorldmapState
	{
		/// <summary>
		/// Matched by name through ToString, so renaming a member changes the reported id.
		/// </summary>
		Settings
	}
}
