/*
 * Fires when both the entry point and its argument match the tutorial controller's current values.
 */
namespace Tutorial.Triggers
{
	using Configuration;

	/// Returns true if entry point is correct
	public class TutorialTriggerEntryPoint : ATutorialTrigger
	{
		public TutorialTriggerEntryPoint( TutorialEntryPoint entryPoint, string arg )
		{
			this.entryPoint = entryPoint;
			this.entryPointArg = arg;
		}
		
		public override bool ShouldFireTrigger()
		{
			// Any matches every entry point, and a null or empty argument matches every argument;
			// for example, (Any, null) always fires.
			return (entryPoint == TutorialEntryPoint.Any || GameFlowManager._TutorialController.EntryPoint == entryPoint)
				&& (string.IsNullOrEmpty(entryPointArg) || entryPointArg.Equals(GameFlowManager._TutorialController.EntryPointArg));
		}

		private TutorialEntryPoint entryPoint;
		private string entryPointArg;
	}
}
