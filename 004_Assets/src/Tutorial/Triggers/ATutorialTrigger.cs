namespace Tutorial.Triggers
{
	/// <summary>
	/// The subclasses shown only read game state, so ShouldFireTrigger can be called repeatedly.
	/// </summary>
	public abstract class ATutorialTrigger : ITutorialTrigger
	{
		protected ATutorialTrigger()
		{
		}

		/// Returns true if the trigger should fire
		public abstract bool ShouldFireTrigger();
	}
}
