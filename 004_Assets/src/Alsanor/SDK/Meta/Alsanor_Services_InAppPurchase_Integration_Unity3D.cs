/*
 * Exposes the package's name and version as read-only static strings.
 */
namespace Alsanor.SDK.Meta
{
	public static class @Alsanor_Services_InAppPurchase_Integration_Unity3D
	{
		public static readonly string name = "Alsanor.Services.InAppPurchase.Integration.Unity3D";
		public static readonly string version = "2.1.13";
	}
}
