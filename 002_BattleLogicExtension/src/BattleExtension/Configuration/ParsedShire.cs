/*
 * A parsed shire entry: an id and its mission.
 */
namespace BattleExtension.Configuration
{
    public class ParsedShire
    {
        public string id = null;
        public ParsedMission mission = null;
    }
}
