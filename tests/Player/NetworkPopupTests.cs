using Xunit;

namespace Tests.Player
{
    // From the start: with the game server unreachable the device's registration fails and the network popup
    // (failed, or offline once the network status says so) offers to retry; a retry sends the request again (it
    // fails again, so a new popup comes up).
    public class NetworkPopupTests
    {
        [Fact]
        public void AnUnreachableServerShowsTheRetryPopupAndRetrySendsAgain()
        {
            // Nothing listens on the port. The first popup is number 1, so the one after the retry
            // is number 2.
            string screen = PlayerRun.PlayUnreachable("frames 150", "show",
                "click UIRoot2D_NetworkPopup(Clone)/RetryConnectionPopupWidget_1/ButtonGrid/Button1", "frames 60", "show");

            // Either title is accepted: which one comes up depends on the network status when the
            // request fails.
            Assert.Matches("RetryConnectionPopupWidget_1/Title \"(Connection failed|No connection)\"", screen);
            Assert.Contains("RetryConnectionPopupWidget_1/ButtonGrid/Button1/Label \"Retry\"", screen);
            // A second popup shows that the retry sent the request again and it failed again.
            Assert.Contains("RetryConnectionPopupWidget_2/ButtonGrid/Button1 [click]", screen);
        }
    }
}
