/*
 * Exposes A/B test tracking data and group assignments as read-only strings.
 */
namespace Alsanor.Services.ConfigService.ABTesting
{
    public interface ISbsABTesting
    {
        string trackingData { get; }

        string abTestGroups { get; }
    }
}
