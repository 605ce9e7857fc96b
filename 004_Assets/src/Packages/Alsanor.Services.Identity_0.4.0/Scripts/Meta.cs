/*
 * Name and version constants for the identity package.
 */
namespace Alsanor.SDK.Meta
{
    public static class Alsanor_Services_Identity
    {
		public static readonly string name = "Alsanor.Services.Identity";
		public static readonly string version = "0.4.0";
    }
}
