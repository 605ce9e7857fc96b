/*
 * Name and version constants that identify the error analytics package.
 */
namespace Alsanor.SDK.Meta
{
    public static class Alsanor_Services_ErrorAnalytics_Unity3D
    {
		public static readonly string name = "Alsanor.Services.ErrorAnalytics.Unity3D";
		public static readonly string version = "1.1.6";
    }
}
