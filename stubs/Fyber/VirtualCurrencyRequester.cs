// Stand-in for FyberPlugin.VirtualCurrencyRequester of the Fyber ads SDK: as no ad was watched, no currency is earned.
namespace FyberPlugin
{
    public class VirtualCurrencyRequester
    {
        private VirtualCurrencyRequester()
        {
        }

        public static VirtualCurrencyRequester Create()
        {
            return new VirtualCurrencyRequester();
        }

        public void Request()
        {
            FyberCallback.OnVirtualCurrencySuccess(new VirtualCurrencyResponse(0.0));
        }
    }
}
