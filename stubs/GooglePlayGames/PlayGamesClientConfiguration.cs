// Stand-in for GooglePlayGames.BasicApi.PlayGamesClientConfiguration of Google Play Games services:
// the configuration the platform is initialized with, made by its Builder.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration()
        {
        }

        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
