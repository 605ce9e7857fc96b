// Stand-in for FyberPlugin.FyberCallback, the events through which the Fyber ads SDK answers.
using System;

namespace FyberPlugin
{
    /// <summary>
    /// Only AdNotAvailable and VirtualCurrencySuccess are raised in this stub; unlike the SDK, the
    /// others never fire.
    /// </summary>
    public static class FyberCallback
    {
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;
        public static event Action<string> NativeError;
        public static event Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
        public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;

        internal static void OnAdNotAvailable(AdFormat adFormat)
        {
            if (AdNotAvailable != null)
            {
                AdNotAvailable(adFormat);
            }
        }

        internal static void OnVirtualCurrencySuccess(VirtualCurrencyResponse response)
        {
            if (VirtualCurrencySuccess != null)
            {
                VirtualCurrencySuccess(response);
            }
        }
    }
}
