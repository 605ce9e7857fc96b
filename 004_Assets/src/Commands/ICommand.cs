/*
 * Actions run through Execute, each reporting its outcome as a bool.
 */
namespace Commands
{
	public interface ICommand
	{
		bool Execute();
	}
}
