/*
 * Declares a callback that decides whether one A/B test requirement is met.
 */
namespace Alsanor.CoreServices.Unity3D.Alsanor.Services.ConfigService.ABTesting
{
	public delegate bool ABTestRequirementValidator(ABTestRequirement r);
}
