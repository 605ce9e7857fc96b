namespace Tutorial.Triggers
{
	/// Returns true if the player has finished the given tutorial batch
	public class TutorialTriggerPreviousBatch : ATutorialTrigger
	{
		public TutorialTriggerPreviousBatch( string batchId )
		{
			this.batchId = batchId;
		}

		public override bool ShouldFireTrigger()
		{
			TutorialProgression progression = GameFlowManager._TutorialController.GetProgressForBatch(batchId);
			// A batch with no stored progress, or with progress that is not finished, does not
			// fire.
			return progression != null && progression._Finished;
		}

		private string batchId;
	}
}
