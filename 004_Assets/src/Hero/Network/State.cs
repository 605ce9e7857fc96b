namespace Hero.Network
{
	/// <summary>
	/// Gets the user's whole state.
	/// </summary>
	public class State : DictionaryHeroMessage
	{
		/// <summary>
		/// Fetching the whole state needs the session, so requests are session-signed.
		/// </summary>
		public State (string userId) : base (userId)
		{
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
