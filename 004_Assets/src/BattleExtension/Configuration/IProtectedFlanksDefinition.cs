/*
 * A definition that is both an ability and an evasion definition, and adds no members.
 */
namespace BattleExtension.Configuration
{
	public interface IProtectedFlanksDefinition : IAbilityDefinition, IEvasionDefinition
	{
	}
}
