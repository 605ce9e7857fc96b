namespace Tutorial.Triggers
{
	using Configuration;

	/// Returns true if the current game module is the given one
	public class TutorialTriggerGameModule : ATutorialTrigger
	{
		public TutorialTriggerGameModule( GameModule module )
		{
			this._module = module;
		}
		
		/// <summary>
		/// True only while the current module equals the one given.
		/// </summary>
		public override bool ShouldFireTrigger()
		{
			GameModule currentModule = GameFlowManager._CurrentModule;
			return currentModule == _module;
		}

		private GameModule _module;
	}
}
