namespace HeroUI.Presenter.Objects
{
    /// <summary>
    /// Presenter for recovery waiting times.
    /// </summary>
    public class RecoveringWaitingTimePresenter : WaitingTimePresenter, IRecoveringWaitingTimePresenter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref=" HeroUI.Presenter.Objects.RecoveringWaitingTimePresenter"/> class.
        /// </summary>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        /// <param name="instantFinishCost">Instant finish cost.</param>
        /// <param name="canInstantFinish">If set to <c>true</c> can instant finish.</param>
        public RecoveringWaitingTimePresenter(int startTime, int endTime, ICostPresenter instantFinishCost,
							                  bool canInstantFinish)
			: base(startTime, endTime, instantFinishCost, canInstantFinish)
		{
		}
    }
}
