/*
 * Adds nothing to ATutorialStep beyond its constructor.
 */
namespace Tutorial.Steps
{
	using Tutorial.Criterias;

	/// Simply lets time pass
	public class TutorialStepWait : ATutorialStep
	{
		public TutorialStepWait( string id, bool isSavePoint )
			: base( id, isSavePoint )
		{
		}
	}
}
