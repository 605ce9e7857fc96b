/*
 * A tutorial precondition that can report failure, be applied and be reverted.
 */
namespace Tutorial.Preconditions
{
	public interface ITutorialPrecondition
	{
		bool Failed();
		void Apply();
		void Revert();
	}
}
