/*
 * Describes a timed wait by integer start and end times and an instant-finish cost, and answers
 * remaining-time and progress queries for a given Unix time.
 */
namespace HeroUI.Presenter.Objects
{

	public interface IWaitingTimePresenter
	{

		int StartTime { get; }
		int EndTime { get; }

		ICostPresenter InstantFinishCost { get; }
		bool CanInstantFinish { get; }

		int RemainingSeconds(double unixTime);
		float ProgressPercentage(double unixTime);
	}

}
