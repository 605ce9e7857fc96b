// Stand-in for GooglePlayGames.GameInfo, the game's Google Play Games settings that the plugin's setup writes.
// No web client id was set up here, so no id token is asked for.
namespace GooglePlayGames
{
    public static class GameInfo
    {
        public const string WebClientId = "";

        public static bool WebClientIdInitialized()
        {
            return WebClientId.Length > 0;
        }
    }
}
