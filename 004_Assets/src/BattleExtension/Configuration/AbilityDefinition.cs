/*
 * Holds one ability entry, an AbilityTypes value and a Count, set through the constructors or the
 * properties.
 */
namespace BattleExtension.Configuration
{
  using Enumerations;

    public class AbilityDefinition : IAbilityDefinition
    {
        public AbilityDefinition(AbilityTypes type, int count)
        {
            Type = type;
            Count = count;
        }

        /// <summary>
        /// Count defaults to 1 here.
        /// </summary>
        public AbilityDefinition(AbilityTypes type)
            : this(type, 1)
        {
        }

        public AbilityDefinition(IAbilityDefinition copyFrom)
            : this(copyFrom.Type, copyFrom.Count)
        {
        }

        /// <summary>
        /// Leaves Type at its default value and Count at 0.
        /// </summary>
        public AbilityDefinition()
        {
        } 

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }
}
