// Stand-in for FyberPlugin.VirtualCurrencyResponse and VirtualCurrencyErrorResponse of the Fyber ads SDK:
// the answers to a virtual currency request.
namespace FyberPlugin
{
    public class VirtualCurrencyResponse
    {
        internal VirtualCurrencyResponse(double deltaOfCoins)
        {
            DeltaOfCoins = deltaOfCoins;
        }

        public double DeltaOfCoins { get; private set; }
        public string CurrencyId { get; private set; }
        public string CurrencyName { get; private set; }
    }

    public class VirtualCurrencyErrorResponse
    {
        private VirtualCurrencyErrorResponse()
        {
        }

        public string Type { get; private set; }
        public string Code { get; private set; }
        public string Message { get; private set; }
    }
}
