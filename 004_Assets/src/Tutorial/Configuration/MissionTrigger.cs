namespace Tutorial.Configuration
{
	/// <summary>
	/// The missions whose start or availability starts a tutorial batch (by their mission id).
	/// </summary>
	public enum MissionTrigger
	{
		/// <summary>
		/// Each name is the mission id itself, so spelling must match exactly.
		/// </summary>
		first_pve_counter_spawn,
		BI_001_1,
		BI_001_2,
		BI_001_3
	}
}
