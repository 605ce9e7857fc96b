/*
 * View data for an environment unit: an EnvironmentUnitTypes value plus two optional art
 * identifiers.
 */
namespace BattleExtension.Configuration
{
    using Enumerations;

    public class EnvironmentViewDefinition : IEnvironmentViewDefinition
    {
        public EnvironmentViewDefinition()
        {
        }

        /// <summary>
        /// Both art identifiers are null when they are omitted.
        /// </summary>
        public EnvironmentViewDefinition(EnvironmentUnitTypes type, string artId = null, string subArtId = null)
        {
            Type = type;
            ArtId = artId;
            SubArtId = subArtId;
        }

        public EnvironmentUnitTypes Type { get; set; }

        public string ArtId { get; set; }

        public string SubArtId { get; set; }
    }
}
