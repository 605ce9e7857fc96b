/*
 * Name and version constants for the Game Center identity package.
 */
namespace Alsanor.SDK.Meta
{
    public static class Alsanor_Services_Identity_GameCenter_Unity3D
    {
		public static readonly string name = "Alsanor.Services.Identity.GameCenter.Unity3D";
		public static readonly string version = "0.4.0";
    }
}
