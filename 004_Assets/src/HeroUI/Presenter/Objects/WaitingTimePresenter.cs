/*
 * Holds a start and end unix time and derives the remaining seconds and the progress from a time
 * the caller passes in.
 */
using System;

namespace HeroUI.Presenter.Objects
{
    /// <summary>
    /// Presenter for a wait between two unix times that can be finished at once for a cost.
    /// </summary>
    public class WaitingTimePresenter : IWaitingTimePresenter
    {
        public WaitingTimePresenter(int startTime, int endTime, ICostPresenter instantFinishCost, bool canInstantFinish)
        {
            StartTime = startTime;
            EndTime = endTime;
            InstantFinishCost = instantFinishCost;
            CanInstantFinish = canInstantFinish;
        }

        public int StartTime { get; private set; }

        public int EndTime { get; private set; }

        public ICostPresenter InstantFinishCost { get; private set; }

        public bool CanInstantFinish { get; private set; }

        public int RemainingSeconds(double unixTime)
        {
            // The time is floored and the result clamped at 0, e.g. end 1000 at time 995.7 gives
            // 5.
            return Math.Max(0, EndTime - (int)Math.Floor(unixTime));
        }

        public float ProgressPercentage(double unixTime)
        {
            int waitTime = EndTime - StartTime;
            double played = unixTime - StartTime;
            // A fraction from 0 to 1, not a percent, e.g. start 0, end 200, time 50 gives 0.25.
            return (float)Math.Max(0, Math.Min(1, played / waitTime));
        }
    }
}
