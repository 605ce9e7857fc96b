/*
 * Answers whether a tutorial trigger should fire.
 */
namespace Tutorial.Triggers
{
	public interface ITutorialTrigger
	{
		bool ShouldFireTrigger();
	}
}
