// Stand-in for FyberPlugin.RewardedVideoRequester of the Fyber ads SDK: no rewarded video is ever available.
namespace FyberPlugin
{
    public class RewardedVideoRequester
    {
        private RewardedVideoRequester()
        {
        }

        public static RewardedVideoRequester Create()
        {
            return new RewardedVideoRequester();
        }

        public RewardedVideoRequester NotifyUserOnCompletion(bool notify)
        {
            return this;
        }

        public RewardedVideoRequester WithVirtualCurrencyRequester(VirtualCurrencyRequester virtualCurrencyRequester)
        {
            return this;
        }

        public void Request()
        {
            FyberCallback.OnAdNotAvailable(AdFormat.REWARDED_VIDEO);
        }
    }
}
