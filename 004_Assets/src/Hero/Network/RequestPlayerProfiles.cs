namespace Hero.Network
{
	/// <summary>
	/// Gets the profiles (their regiments) of the given players.
	/// </summary>
	public class RequestPlayerProfiles : DictionaryHeroMessage
	{
		public RequestPlayerProfiles (string userId, string[] userIds) : base (userId)
		{
			// All ids go in one request as a single array parameter.
			AddParameter ("userIds", userIds);
		}

		#region IHeroMessage
		public override bool AddSessionAuth {
			get {
				return true;
			}
		}
		#endregion
	}
}
