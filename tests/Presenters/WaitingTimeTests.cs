using HeroUI.Presenter.Objects;
using Xunit;

namespace Tests.Presenters
{
    // Recovery: the wait of a regiment recovering its losses, as the barracks show it
    // (the presenter source makes it from the regiment's recovery start and end).
    public class WaitingTimeTests
    {
        [Fact]
        public void ARecoveringRegimentCountsDownToItsEndAndThenStaysAtZero()
        {
            // Recovery starts at 1000 and ends at 1600, so the full wait is 600 seconds.
            IRecoveringWaitingTimePresenter recovery = new RecoveringWaitingTimePresenter(1000, 1600, null, true);

            Assert.Equal(600, recovery.RemainingSeconds(1000));
            // 299.5 seconds remain here, and the count shows 300.
            Assert.Equal(300, recovery.RemainingSeconds(1300.5));
            Assert.Equal(0.5f, recovery.ProgressPercentage(1300), 3);

            // Past the end, the count is held at 0 and progress at 1 rather than going negative or
            // over.
            Assert.Equal(0, recovery.RemainingSeconds(2000));
            Assert.Equal(1f, recovery.ProgressPercentage(2000));
        }
    }
}
