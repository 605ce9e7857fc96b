namespace Hero.Network
{
	/// <summary>
	/// A session-signed command on the user's state; the backend answers with the state's diff.
	/// </summary>
	public abstract class StateDiffHeroMessage : DictionaryHeroMessage
	{
		/// <summary>
		/// Every subclass is a session-signed command whose reply is the state's diff instead of
		/// the full state.
		/// </summary>
		public StateDiffHeroMessage (string userId) : base (userId)
		{
		}

		#region IHeroMessage
		public override bool AddSessionAuth {
			get {
				return true;
			}
		}

		public override bool RequestStateDiff {
			get {
				return true;
			}
		}
		#endregion
	}
}
