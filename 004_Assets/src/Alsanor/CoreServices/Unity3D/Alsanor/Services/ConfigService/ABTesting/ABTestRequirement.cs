namespace Alsanor.CoreServices.Unity3D.Alsanor.Services.ConfigService.ABTesting
{
	/// <summary>
	/// A requirement on the A/B test groups a player is in, checked by an ABTestRequirementValidator.
	/// </summary>
	public class ABTestRequirement
	{
	}
}
