// Stand-in for FyberPlugin.Ad, AdFormat, AdResult, AdStatus and RequestError of the Fyber ads SDK.
// No ad is ever made available here, so none is started.
namespace FyberPlugin
{
    public enum AdFormat
    {
        REWARDED_VIDEO
    }

    public enum AdStatus
    {
        OK
    }

    public class Ad
    {
        private Ad()
        {
        }

        public AdFormat AdFormat { get; private set; }

        public void Start()
        {
        }
    }

    public class AdResult
    {
        private AdResult()
        {
        }

        public AdFormat AdFormat { get; private set; }
        public AdStatus Status { get; private set; }
        public string Message { get; private set; }
    }

    public class RequestError
    {
        private RequestError()
        {
        }

        public string Description { get; private set; }
    }
}
