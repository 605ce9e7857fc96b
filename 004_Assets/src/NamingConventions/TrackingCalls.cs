/*
 * Holds the tracking name constant used for subscriptions.
 */
namespace NamingConventions
{
	public static class TrackingCalls
	{
        public const string SUBSCRIPTIONS = "offer_subscription30d_80";
	}
}
