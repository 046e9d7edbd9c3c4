// Stands in for Google Play Games' client configuration and data source.
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }

    public struct PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration(Builder builder)
        {
            EnableSavedGames = builder.savedGames;
        }

        public bool EnableSavedGames { get; private set; }

        /// <summary>
        /// Only the saved-games setting exists here; the plugin's builder has more, such as
        /// RequestEmail.
        /// </summary>
        public class Builder
        {
            internal bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }
}
