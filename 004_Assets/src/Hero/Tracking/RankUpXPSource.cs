namespace Hero.Tracking
{
	/// <summary>
	/// Where the XP of a rank up call came from (sent by name as "xp_source").
	/// </summary>
	public enum RankUpXPSource
	{
		/// <summary>
		/// Member names are sent as they are, so renaming one changes the tracked value.
		/// </summary>
		battle,
		potion,
		expedition
	}
}
